using System;

namespace Garsatra.Services.SnippingTool
{
    /// <summary>
    /// What a finished snip does, from the frozen state and the modifiers held at release: Alt adds Timer, Ctrl adds Video.
    /// </summary>
    [Flags]
    public enum SnippingMode
    {
        None = 0,
        Freeze = 1,
        Timer = 2,
        Video = 4
    }
}
