namespace HI.Common.Configuration
{
    /// <summary>
    /// User interface language stored in config.xml; MainForm picks the culture from it.
    /// </summary>
    public enum Languages
    {
        English,
        French,
        German,
        Russian
    }
}
