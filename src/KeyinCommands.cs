/*
 * Holds the handler of the add-in's one key-in, GPKTANGENTS, which the key-in table in
 * commands.xml names: it reads the settings, creates the form and shows it.
 */
namespace TalroVan
{
    #region using...
    #endregion

    public static class KeyinCommands
    {
        public static void GpkTangents(string Unparsed)
        {
            // A 1 means that FromXMLFile has already warned that the settings could not be read.
            if (GpkTangentsAddIn.LoadAppSettings() == 1)
            {
                return;
            } // if
            if (GpkTangentsAddIn.InstantiateForm())
            {
                GpkTangentsAddIn.MainForm.Show();
            } // if
        } // GpkTangents
    } // class KeyinCommands
} // TalroVan
