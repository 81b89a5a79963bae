namespace Garsatra.Services.Core
{
  /// <summary>
  /// Base class for upload result
  /// </summary>
  public abstract class UploadResult
  {
  }
}
