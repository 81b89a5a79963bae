namespace Garsatra.Native
{
    public enum EditorLanguage
    {
        EditorLanguageEnglish,
        EditorLanguageRussian
    }
}
