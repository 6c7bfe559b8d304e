/*
 * One test a job: the host loads the add-in, and the GPKTANGENTS key-in's form lists types and
 * scales, draws the sample chains, stops at a kink, and says what is missing.
 */
namespace TalroVan.Tests
{
    #region using...
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Bentley.Interop.MicroStationDGN;
    using Bentley.MicroStation.InteropServices;
    using MicroStationHost;
    using Xunit;
    #endregion

    public class JobTests
    {
        [Fact]
        public void HostLoadsAddIn()
        {
            // Before is kept so that NotSame shows Load put a new instance in MyAddin. Load
            // returns 0, and ComApp is the same object as the host's Utilities.ComApp.
            GpkTangentsAddIn Before = GpkTangentsAddIn.MyAddin;
            Assert.Equal(0, AddInHost.Load(typeof(GpkTangentsAddIn).Assembly.Location));
            Assert.NotNull(GpkTangentsAddIn.MyAddin);
            Assert.NotSame(Before, GpkTangentsAddIn.MyAddin);
            Assert.Same(Utilities.ComApp, GpkTangentsAddIn.ComApp);
        } // HostLoadsAddIn

        [Fact]
        public void KeyinOpensFormUnlessSettingsAreBad()
        {
            GpkTangentsForm Form = TestHost.OpenForm();
            Assert.True(Form.Visible);
            // The alignment types are listed in the order "Proposed", "Existing".
            Assert.Equal(new object[] { "Proposed", "Existing" }, Form.TypeList.Items.Cast<object>());
            Form.Close();

            // The settings variable is pointed at an empty temporary folder. The key-in still
            // opens the form, and the form's label reports "No settings file".
            string Empty = Path.Combine(Path.GetTempPath(), "gpktangents-none");
            Directory.CreateDirectory(Empty);
            Environment.SetEnvironmentVariable(TestHost.SettingsVariable, Empty);
            AddInHost.Keyin("GPKTANGENTS");
            Assert.Contains("No settings file", GpkTangentsAddIn.MainForm.SettingsLabel.Text);
            GpkTangentsAddIn.MainForm.Close();

            // The form is taken before the key-in with the bad file, so Assert.Same can show that
            // a failed read leaves MainForm as it was.
            Form = GpkTangentsAddIn.MainForm;
            // A non-numeric version gives exactly one message, starting "Error reading data from
            // XML file". The file is deleted right after the key-in, so later reads of the folder
            // find no file.
            File.WriteAllText(Path.Combine(Empty, "GPKTangentsSettings.xml"), "<GPKTangentsSettings version=\"one\"/>");
            List<string> Seen = TestHost.Answering(DialogResult.OK, () => AddInHost.Keyin("GPKTANGENTS"));
            File.Delete(Path.Combine(Empty, "GPKTangentsSettings.xml"));
            Assert.StartsWith("Error reading data from XML file", Seen.Single());
            Assert.Same(Form, GpkTangentsAddIn.MainForm);
        } // KeyinOpensFormUnlessSettingsAreBad

        [Fact]
        public void ChoosingTypeListsItsScales()
        {
            GpkTangentsForm Form = TestHost.OpenForm();
            // Index 1 is "Existing". ActiveAlignType becomes that same object from GTSettings, and
            // ScaleList is refilled with its two scales.
            Form.TypeList.SelectedIndex = 1;
            Assert.Same(GpkTangentsAddIn.GTSettings.AlignmentTypes["Existing"], GpkTangentsAddIn.ActiveAlignType);
            Assert.Equal(new object[] { "1:20", "1:50" }, Form.ScaleList.Items.Cast<object>());
            Form.Close();
        } // ChoosingTypeListsItsScales

        /// <summary>
        /// Opens the form, picks the first type and the second scale, and names the sample job and
        /// the chain. It then clicks Draw while TestHost.Answering replies Answer to the dialogs
        /// and records their texts in Seen. TestHost.Added gathers the elements placed during the
        /// click.
        /// </summary>
        private static List<Element> Draw(string ChainName, DialogResult Answer, out List<string> Seen)
        {
            GpkTangentsForm Form = TestHost.OpenForm();
            Form.TypeList.SelectedIndex = 0;
            Form.ScaleList.SelectedIndex = 1;
            Form.JobFileBox.Text = Path.Combine(TestHost.Folder, "sample.job");
            Form.ChainBox.Text = ChainName;
            List<Element> Drawn = null;
            Seen = TestHost.Answering(Answer, () => Drawn = TestHost.Added(Form.DrawButton.PerformClick));
            Form.Close();
            return Drawn;
        } // Draw

        private static bool Near(Point3d Actual, double X, double Y)
        {
            // Points within 0.001 in both X and Y count as equal.
            return Math.Abs(Actual.X - X) < 0.001 && Math.Abs(Actual.Y - Y) < 0.001;
        } // Near

        [Fact]
        public void DrawPlacesCellsLinesAndLabelsWithScaleSymbology()
        {
            // The active colour and text height are kept so that the checks at the end can show
            // drawing leaves them as they were.
            Settings Active = GpkTangentsAddIn.ComApp.ActiveSettings;
            int ActiveColor = Active.Color;
            double ActiveHeight = Active.TextStyle.Height;
            List<string> Seen;
            List<Element> Drawn = Draw("MAIN", DialogResult.OK, out Seen);

            // The missing-curve message is answered OK and drawing goes on, so elements still
            // follow.
            Assert.Equal(new[] { "Missing curve at station 10+00.00." }, Seen);
            List<CellElement> Cells = Drawn.OfType<CellElement>().ToList();
            // The cells take the scale's symbology: 4 PI cells at scale 5, colour 3 and weight 3,
            // and 8 PC cells at weight 2.
            Assert.Equal(4, Cells.Count(C => C.Name == "PI" && C.Scale.X == 5 && C.Color == 3 && C.LineWeight == 3));
            Assert.Equal(8, Cells.Count(C => C.Name == "PC" && C.Scale.X == 5 && C.LineWeight == 2));
            // The simple curve's back tangent runs from its PC to its PI, 600 from the angle point at 3 degrees.
            List<LineElement> Lines = Drawn.OfType<LineElement>().ToList();
            LineElement Tangent = Lines.Single(L => L.LineStyle.Name == "2" && Near(L.StartPoint, 1024.389885, 2465.386732));
            // Math.PI / 60 is 3 degrees in radians. The end point is 600 along bearing 3° from
            // (1000,2000), with x = 600·sin and y = 600·cos because bearings run clockwise from
            // north.
            Assert.True(Near(Tangent.EndPoint, 1000 + 600 * Math.Sin(Math.PI / 60), 2000 + 600 * Math.Cos(Math.PI / 60)));
            Assert.Equal(6, Lines.Count(L => L.LineStyle.Name == "2"));
            // The spiral group's curve has a PI of its own, whose back tangent starts at the curve's PC, the SC.
            Assert.Contains(Lines, L => L.LineStyle.Name == "2" && Near(L.StartPoint, 1561.949147, 3427.612030)
                && Near(L.EndPoint, 1621.542381, 3550.678039));
            // Exactly 13 lines are 20 long, to within 1e-6.
            Assert.Equal(13, Lines.Count(L => Math.Abs(Math.Sqrt(Math.Pow(L.EndPoint.X - L.StartPoint.X, 2)
                + Math.Pow(L.EndPoint.Y - L.StartPoint.Y, 2)) - 20) < 1e-6));
            // The PC's label stands 25 to the left of the 3 degree bearing, outside the right turn.
            Assert.Contains(Drawn.OfType<TextElement>(), T => T.Text == "P.C. STA. 14+66.03" && T.Height == 5 && T.Color == 3
                && Near(T.Origin, 1024.389885 - 25 * Math.Cos(Math.PI / 60), 2465.386732 + 25 * Math.Sin(Math.PI / 60)));
            Assert.Equal(ActiveColor, Active.Color);
            Assert.Equal(ActiveHeight, Active.TextStyle.Height);
        } // DrawPlacesCellsLinesAndLabelsWithScaleSymbology

        [Fact]
        public void DrawSpiralsMeetingWithoutACurve()
        {
            List<string> Seen;
            List<Element> Drawn = Draw("SPIRALS", DialogResult.OK, out Seen);

            // This chain draws without any message.
            Assert.Empty(Seen);
            // The group's tangents run from the TS; its label takes nothing from the curve before it.
            Assert.Contains(Drawn.OfType<LineElement>(), L => L.LineStyle.Name == "2" && Near(L.StartPoint, 51.794919, 243.301270));
            List<string> Texts = Drawn.OfType<TextElement>().Select(T => T.Text).ToList();
            // The curve's P.T. is labelled once at its PI and once at its own row, and not again by the group.
            Assert.Equal(2, Texts.Count(T => T == "P.T. STA. 2+04.72"));
            // The four texts follow one another in drawing order, starting at "  St= 33.43".
            Assert.Equal(new[] { "  St= 33.43", "T.S. STA. 2+54.72", "C.S. STA. 3+54.72", "S.T. STA. 4+54.72" },
                Texts.Skip(Texts.IndexOf("  St= 33.43")).Take(4));
        } // DrawSpiralsMeetingWithoutACurve

        [Fact]
        public void KinkPromptStopsDrawingOnNo()
        {
            List<string> Seen;
            // Answering No to the kink prompt leaves nothing drawn, and the prompt is the only
            // message.
            Assert.Empty(Draw("SIDE", DialogResult.No, out Seen));
            Assert.Equal(new[] { "Kink of 0^30'00.00\" Rt. at station 4+00.00. Draw anyway?" }, Seen);
        } // KinkPromptStopsDrawingOnNo

        [Fact]
        public void DrawWithoutChainNameSaysSo()
        {
            List<string> Seen;
            // A chain name of spaces only counts as none, so nothing is drawn.
            Assert.Empty(Draw(" ", DialogResult.OK, out Seen));
            Assert.Equal(new[] { "Give a chain name." }, Seen);
        } // DrawWithoutChainNameSaysSo

        [Fact]
        public void HelpWithoutFileNameSaysSo()
        {
            GpkTangentsForm Form = TestHost.OpenForm();
            // An empty HelpFileName on the shared settings makes the help button show a message.
            GpkTangentsAddIn.GTSettings.HelpFileName = "";
            List<string> Seen = TestHost.Answering(DialogResult.OK, Form.HelpFileButton.PerformClick);
            Form.Close();
            Assert.Equal(new[] { "The settings file names no help file." }, Seen);
        } // HelpWithoutFileNameSaysSo
    } // class JobTests
} // TalroVan.Tests
