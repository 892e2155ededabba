namespace RenbeRix
{
    /// <summary>
    /// Destination of the e-mail address run ("Email").
    /// </summary>
    public class ExtractEmailAddresses : DestinationDialog
    {
        public static bool m_BoolFolderOpen = false;

        public ExtractEmailAddresses() : base("Extract E-mail Addresses")
        {
        }
    }
}
