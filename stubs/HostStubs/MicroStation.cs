/*
 * Plain stand-in for MicroStation's add-in framework, not the real product: the AddIn base class
 * that an add-in derives from, the attribute that names its task and key-in table, and the static
 * handle to the host's COM application. It does only what lets the add-in's code run here.
 */
namespace Bentley.MicroStation
{
    #region using...
    using System;
    #endregion

    public abstract class AddIn
    {
        public delegate void ReloadEventHandler(AddIn sender, ReloadEventArgs eventArgs);
        public delegate void UnloadedEventHandler(AddIn sender, UnloadedEventArgs eventArgs);

        public class ReloadEventArgs : EventArgs
        {
        } // class ReloadEventArgs

        public class UnloadedEventArgs : EventArgs
        {
        } // class UnloadedEventArgs

        /// <summary>
        /// The stand-in host never reloads or unloads an add-in, so these are never raised.
        /// </summary>
#pragma warning disable 67
        public event ReloadEventHandler ReloadEvent;
        public event UnloadedEventHandler UnloadedEvent;
#pragma warning restore 67

        protected AddIn(IntPtr MdlDesc)
        {
        } // AddIn

        /// <summary>
        /// The host calls this once after creating the add-in; non-zero reports an error.
        /// </summary>
        protected abstract int Run(string[] commandLine);
    } // class AddIn

    [AttributeUsage(AttributeTargets.Class)]
    public class AddInAttribute : Attribute
    {
        public string MdlTaskID { get; set; }
        /// <summary>
        /// The name of the embedded resource that holds the add-in's key-in table.
        /// </summary>
        public string KeyinTree { get; set; }
    } // class AddInAttribute
} // Bentley.MicroStation

namespace Bentley.MicroStation.InteropServices
{
    #region using...
    using Bentley.Interop.MicroStationDGN;
    #endregion

    public static class Utilities
    {
        private static Application s_ComApp = null;

        /// <summary>
        /// One application for the whole process, made on first use.
        /// </summary>
        public static Application ComApp
        {
            get
            {
                if (s_ComApp == null)
                {
                    s_ComApp = new Application();
                } // if
                return s_ComApp;
            }
        } // ComApp
    } // class Utilities
} // Bentley.MicroStation.InteropServices
