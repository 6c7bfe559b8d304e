/*
 * Registers the MicroStation add-in and keeps static handles to the add-in instance, the host COM
 * application and the tangents form. It also holds the settings and active alignment type shared
 * through static fields. The host constructs the add-in and then calls Run. The form is created
 * only when InstantiateForm is called, and LoadAppSettings reads the XML settings from the folder
 * named by a workspace configuration variable.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using Bentley.MicroStation;
using Bentley.Interop.MicroStationDGN;

namespace TalroVan
{
	/// <summary>
	/// Ties the add-in to its task ID and to the key-in command table in the named XML.
	/// </summary>
	[AddIn(MdlTaskID = "GpkTangents",
			KeyinTree="TalroVan.commands.xml")]
	public class GpkTangentsAddIn : AddIn
	{
		/// <summary>
		/// The static handles are set here so that MyAddin and ComApp already work before Run. The
		/// form stays null until InstantiateForm is called.
		/// </summary>
		private GpkTangentsAddIn( IntPtr mdlDesc ) : base( mdlDesc )
		{
			s_addin = this;
			s_comApp = Bentley.MicroStation.InteropServices.Utilities.ComApp;
			s_Form = null;
		}

        /// <summary>
        /// Called to initialize the GpkTangents form.
        /// </summary>
        public static bool InstantiateForm()
        {
            try
            {
                // On success MainForm returns the new form. On any exception the form stays null,
                // the error is shown, and false tells the caller not to use the form.
                s_Form = new GpkTangentsForm();
                return true;
            }
            catch (Exception ex)
            {
                s_Form = null;
                MessageBox.Show("Error Initializing GpkTangents Addin: " + ex.Message,
                                 "Initialize GpkTangents", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }
        }

        /// <summary>
        /// An AddIn must override the Run method. 
        /// This is the main entry point of the AddIn.
        /// The AddIn should perform initialization here.
        /// commandLine - the command line parameter from the Key-in which started the AddIn.
        /// Return non-zero to indicate an error.
        /// </summary>
        protected override int Run(string[] commandLine)
        {
            // Run sets the static handles again and hooks the reload and unload handlers, whose
            // bodies are empty; returning 0 reports success.
            s_addin = this;
            s_comApp = Bentley.MicroStation.InteropServices.Utilities.ComApp;
            this.ReloadEvent += new ReloadEventHandler(GpkTangents_ReloadEvent);
            this.UnloadedEvent += new UnloadedEventHandler(GpkTangents_UnloadedEvent);

            return 0;
        }

		#region - public fields, properties and event

		internal static GpkTangentsAddIn MyAddin
		{
			get { return s_addin; }
		}

		internal static Bentley.Interop.MicroStationDGN.Application ComApp
		{
			get { return s_comApp; }
		}

		internal static GpkTangentsForm MainForm
		{
			get { return s_Form; }
		}
        #endregion

        void GpkTangents_ReloadEvent(Bentley.MicroStation.AddIn sender, Bentley.MicroStation.AddIn.ReloadEventArgs eventArgs)
        { }

        void GpkTangents_UnloadedEvent(Bentley.MicroStation.AddIn sender, Bentley.MicroStation.AddIn.UnloadedEventArgs eventArgs)
        { }

		#region private fields

		private static GpkTangentsAddIn s_addin = null;
		private static Bentley.Interop.MicroStationDGN.Application s_comApp = null;
		private static GpkTangentsForm s_Form = null;

        /// <summary>
        /// GTSettings stays null until LoadAppSettings has read a settings file into an object.
        /// </summary>
        public static GpkTangentsData GTSettings = null;
        public static AlignmentType ActiveAlignType = null;
        #endregion

        #region Load Configuration Settings Module Function
        // ALL the data settings in the form have been changed to our internal structure, need to read and write that.
        public static Int32 LoadAppSettings()
        {
            string Location = "";
            // The configuration variable's value is used as a folder, and the fixed file name is
            // appended after a backslash.
            Location = GpkTangentsAddIn.ComApp.ActiveWorkspace.ConfigurationVariableValue("SYNOFEN_ADDIN_SETTINGS_LOCATION", false)
                + @"\GPKTangentsSettings.xml";

            GTSettings = GpkTangentsData.FromXMLFile(Location);
            // Returns 1 when the XML could not be read into a settings object, and 0 otherwise.
            if (GTSettings == null) return 1;

            return 0;
        }
        #endregion
    }
}
