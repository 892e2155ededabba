namespace RenbeRix
{
    /// <summary>
    /// Destination of the export run ("Export"): each message as an .eml file.
    /// </summary>
    public class ExportFileDialogMain : DestinationDialog
    {
        public ExportFileDialogMain() : base("Export")
        {
        }
    }
}
