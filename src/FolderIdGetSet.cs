namespace RenbeRix
{
    /// <summary>
    /// The Tag of every tree node: the source type, the source's root id, its path and the
    /// folder id inside the source.
    /// </summary>
    public class FolderIdGetSet
    {
        public string Type { get; set; } = "";
        public string RootID { get; set; } = "";
        public string Path { get; set; } = "";
        public string Id { get; set; } = "";
    }
}
