namespace Garsatra.Infrastructure.Extensions
{
    /// <summary>
    /// Windows messages sent through WindowExtensions.SendMessage, by their message numbers.
    /// </summary>
    public enum WM
    {
        SYSCOMMAND = 0x0112
    }
}
