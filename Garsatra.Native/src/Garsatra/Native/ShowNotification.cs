/*
 * Callback that takes one string argument, named color, and returns nothing.
 */
namespace Garsatra.Native
{
    public delegate void ShowNotification(string color);
}
