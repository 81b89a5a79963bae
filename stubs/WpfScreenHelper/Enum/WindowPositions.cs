// Stand-in for WpfScreenHelper.Enum's WindowPositions: the placements Garsatra asks for.
namespace WpfScreenHelper.Enum
{
    public enum WindowPositions
    {
        Center,
        Maximize
    }
}
