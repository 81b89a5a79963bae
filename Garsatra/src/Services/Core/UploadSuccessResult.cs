namespace Garsatra.Services.Core
{
  /// <summary>
  /// Success upload result
  /// </summary>
  public class UploadSuccessResult : UploadResult
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="UploadSuccessResult" /> class.
    /// </summary>
    /// <param name="url">The URL.</param>

    public UploadSuccessResult(string url)
    {
      // With a single URL the share link is the same as the direct link.
      Url = url;
      UrlShare = url;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="UploadSuccessResult" /> class.
    /// </summary>
    /// <param name="url">The URL.</param>
    /// <param name="urlShare">The URL share.</param>
    public UploadSuccessResult(string url, string urlShare)
    {
      // urlShare may be null or empty; the manager then falls back to Url.
      Url = url;
      UrlShare = urlShare;
    }

    public string Url { get; }

    public string UrlShare { get; }
  }
}
