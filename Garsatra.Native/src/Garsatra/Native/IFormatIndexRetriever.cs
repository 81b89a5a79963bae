namespace Garsatra.Native
{
    /// <summary>Tells the native editor which file format the user chose: 0 for PNG, 1 for JPG.</summary>
    public interface IFormatIndexRetriever
    {
        int GetFormatIndex();
    }
}
