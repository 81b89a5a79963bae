namespace Garsatra.Services.Dropzone
{
    /// <summary>
    /// Social network the uploaded link is shared to from the share window.
    /// </summary>
    public enum SpecialShareTarget
    {
        Facebook,
        Twitter
    }
}
