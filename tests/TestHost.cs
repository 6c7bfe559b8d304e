/*
 * What the tests share: the add-in loaded through the host stand-in with the shipped settings, its
 * form opened by the real key-in, chains read from job-file lines, the elements that a step adds
 * to the model, and a closer that answers the message boxes that a step shows and gives back their
 * texts, so that no test waits on one.
 */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TalroVan.Tests
{
    #region using...
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using Bentley.Civil.Geopak.Services.Geometry.Local;
    using Bentley.Interop.MicroStationDGN;
    using MicroStationHost;
    #endregion

    internal static class TestHost
    {
        internal static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        internal const string SettingsVariable = "SYNOFEN_ADDIN_SETTINGS_LOCATION";
        private static bool s_Loaded = false;

        /// <summary>
        /// Loads the add-in once, and reads the shipped settings afresh for each test.
        /// </summary>
        internal static void LoadAddIn()
        {
            Environment.SetEnvironmentVariable(SettingsVariable, Folder);
            if (!s_Loaded)
            {
                AddInHost.Load(typeof(GpkTangentsAddIn).Assembly.Location);
                s_Loaded = true;
            } // if
            GpkTangentsAddIn.LoadAppSettings();
        } // LoadAddIn

        internal static GpkTangentsForm OpenForm()
        {
            LoadAddIn();
            AddInHost.Keyin("GPKTANGENTS");
            return GpkTangentsAddIn.MainForm;
        } // OpenForm

        internal static List<CPData> Rows(params string[] JobLines)
        {
            LoadAddIn();
            string JobFile = Path.Combine(Path.GetTempPath(), "gpktangents-test.job");
            File.WriteAllLines(JobFile, new string[] { "CHAIN T" }.Concat(JobLines));
            return COGOCalculations.ControlPointListFromChain(GPKChainAccess.FromJobFile(JobFile, "T"));
        } // Rows

        internal static List<CPData> SampleRows(string ChainName)
        {
            LoadAddIn();
            return COGOCalculations.ControlPointListFromChain(GPKChainAccess.FromJobFile(Path.Combine(Folder, "sample.job"), ChainName));
        } // SampleRows

        internal static List<Element> Added(Action Step)
        {
            List<Element> Model = GpkTangentsAddIn.ComApp.ActiveModelReference.Elements;
            int Before = Model.Count;
            Step();
            return Model.Skip(Before).ToList();
        } // Added

        /// <summary>
        /// Runs the step while a timer answers each message box it shows; returns their texts.
        /// </summary>
        internal static List<string> Answering(DialogResult Answer, Action Step)
        {
            List<string> Seen = new List<string>();
            List<Form> Answered = new List<Form>();
            using (Timer Closer = new Timer())
            {
                Closer.Interval = 20;
                Closer.Tick += delegate
                {
                    Form Box = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(F => F.GetType().Name == "MessageBoxForm" && !Answered.Contains(F));
                    if (Box != null)
                    {
                        Answered.Add(Box);
                        Seen.Add((string)Box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Box));
                        Box.DialogResult = Answer;
                    } // if
                };
                Closer.Start();
                Step();
            } // using
            return Seen;
        } // Answering
    } // class TestHost
} // TalroVan.Tests
