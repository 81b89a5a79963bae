/*
 * Result an uploader returns on failure; UploadManager shows Description with Code, or a generic
 * message when Description is null or empty.
 */
namespace Garsatra.Services.Core
{
  /// <summary>
  /// Fail upload result
  /// </summary>
  public class UploadFailResult : UploadResult
  {
    /// <summary>
    /// Leaves Code at 0 and Description null.
    /// </summary>
    public UploadFailResult()
    {
    }

    public UploadFailResult(int code, string description = "")
    {
      Code = code;
      Description = description;
    }

    public string Description { get; set; }

    public int Code { get; set; }
  }
}
