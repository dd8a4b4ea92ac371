namespace AppStudio
{
    /// <summary>
    /// How a section is shown: as a list of items or as one item.
    /// </summary>
    public enum ViewTypes
    {
        List,
        Detail
    }
}
