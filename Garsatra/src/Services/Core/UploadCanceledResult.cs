/*
 * Result an uploader returns for a canceled upload, with an optional Description.
 */
namespace Garsatra.Services.Core
{
  /// <summary>
  /// Upload canceled by user
  /// </summary>
  public class UploadCanceledResult : UploadResult
  {
    /// <summary>
    /// A call with no arguments binds here rather than to the optional-parameter constructor,
    /// leaving Description null.
    /// </summary>
    public UploadCanceledResult()
    {
    }

    public UploadCanceledResult(string description = "")
    {
      Description = description;
    }

    public string Description { get; set; }
  }
}
