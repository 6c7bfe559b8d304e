/*
 * The add-in's form. The user picks an alignment type and one of its drawing scales from the
 * settings, names a GEOPAK job file and a chain in it, and Draw turns the chain into control-point
 * rows and draws them: cells at the control points, tangent lines at each curve's PI, extension
 * lines and curve-data labels, each with the symbology that the chosen scale's feature gives.
 * Before drawing it warns of angle points that lack a curve and asks about kinks. Help opens the
 * help file that the settings name.
 */
namespace TalroVan
{
    #region using...
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Bentley.Interop.MicroStationDGN;
    using Bentley.Civil.Geopak.Services.Geometry.Local;
    using MSElement = Bentley.Interop.MicroStationDGN.Element;
    #endregion

    public class GpkTangentsForm : Form
    {
        internal ComboBox TypeList = new ComboBox();
        internal ComboBox ScaleList = new ComboBox();
        internal TextBox JobFileBox = new TextBox();
        internal TextBox ChainBox = new TextBox();
        internal Button DrawButton = new Button();
        internal Button HelpFileButton = new Button();
        internal Label SettingsLabel = new Label();

        private const string Caption = "GPK Tangents";

        public GpkTangentsForm()
        {
            Text = Caption;
            ClientSize = new Size(420, 215);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            AddRow("Alignment type:", TypeList, 0);
            AddRow("Scale:", ScaleList, 1);
            AddRow("GEOPAK job file:", JobFileBox, 2);
            AddRow("Chain:", ChainBox, 3);
            TypeList.DropDownStyle = ComboBoxStyle.DropDownList;
            ScaleList.DropDownStyle = ComboBoxStyle.DropDownList;
            DrawButton.Text = "Draw";
            DrawButton.SetBounds(230, 140, 85, 27);
            HelpFileButton.Text = "Help";
            HelpFileButton.SetBounds(325, 140, 85, 27);
            SettingsLabel.SetBounds(10, 175, 400, 35);
            Controls.AddRange(new Control[] { DrawButton, HelpFileButton, SettingsLabel });
            TypeList.SelectedIndexChanged += new EventHandler(TypeList_SelectedIndexChanged);
            DrawButton.Click += new EventHandler(DrawButton_Click);
            HelpFileButton.Click += new EventHandler(HelpFileButton_Click);

            foreach (AlignmentType TheType in GpkTangentsAddIn.GTSettings.AlignmentTypes)
            {
                TypeList.Items.Add(TheType.Name);
            } // foreach TheType
            // FromXMLFile leaves FullFileName empty when there was no settings file to read.
            if (GpkTangentsAddIn.GTSettings.FullFileName == "")
            {
                SettingsLabel.Text = "No settings file GPKTangentsSettings.xml was found in the folder that SYNOFEN_ADDIN_SETTINGS_LOCATION names.";
            } // if
            else
            {
                SettingsLabel.Text = "Settings: " + GpkTangentsAddIn.GTSettings.FullFileName;
            } // else
        } // GpkTangentsForm

        private void AddRow(string LabelText, Control Field, int Row)
        {
            Label FieldLabel = new Label();
            FieldLabel.Text = LabelText;
            FieldLabel.SetBounds(10, 13 + Row * 32, 110, 20);
            Field.SetBounds(125, 10 + Row * 32, 285, 24);
            Controls.Add(FieldLabel);
            Controls.Add(Field);
        } // AddRow

        private void TypeList_SelectedIndexChanged(object sender, EventArgs e)
        {
            GpkTangentsAddIn.ActiveAlignType = GpkTangentsAddIn.GTSettings.AlignmentTypes[TypeList.SelectedIndex];
            ScaleList.Items.Clear();
            foreach (AlignmentScale TheScale in GpkTangentsAddIn.ActiveAlignType.Scales)
            {
                ScaleList.Items.Add(TheScale.Name);
            } // foreach TheScale
        } // TypeList_SelectedIndexChanged

        private void HelpFileButton_Click(object sender, EventArgs e)
        {
            if (GpkTangentsAddIn.GTSettings.HelpFileName == "")
            {
                MessageBox.Show("The settings file names no help file.", Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            } // if
            else
            {
                Help.ShowHelp(this, GpkTangentsAddIn.GTSettings.HelpFileName);
            } // else
        } // HelpFileButton_Click

        private void DrawButton_Click(object sender, EventArgs e)
        {
            AlignmentScale Scale = null;
            GPKChainAccess Chain = null;
            if (TypeList.SelectedIndex < 0 || GpkTangentsAddIn.ActiveAlignType == null)
            {
                Warn("Choose an alignment type.");
                return;
            } // if
            Scale = GpkTangentsAddIn.ActiveAlignType.Scales[(string)ScaleList.SelectedItem];
            if (Scale == null)
            {
                Warn("Choose a scale.");
                return;
            } // if
            if (!File.Exists(JobFileBox.Text))
            {
                Warn("Give a GEOPAK job file that exists.");
                return;
            } // if
            try
            {
                Chain = GPKChainAccess.FromJobFile(JobFileBox.Text, ChainBox.Text.Trim());
            } // try
            catch (Exception TheException)
            {
                Warn("Error reading the GEOPAK job file: " + TheException.Message);
                return;
            } // catch
            if (Chain == null)
            {
                Warn(ChainBox.Text.Trim() == "" ? "Give a chain name." : "The job file holds no chain named " + ChainBox.Text.Trim() + ".");
                return;
            } // if

            List<CPData> Rows = COGOCalculations.ControlPointListFromChain(Chain);
            if (!CheckAngles(Rows))
            {
                return;
            } // if the user stopped at a kink
            DrawRows(Rows, Scale);
        } // DrawButton_Click

        private void Warn(string Message)
        {
            MessageBox.Show(Message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        } // Warn

        /// <summary>
        /// Looks at each angle point without a curve or spirals. A turn of CurveTol or more is a
        /// missing curve, and only warned of; a smaller one of KinkTol or more is a kink, and when
        /// the settings ask for it the user may stop the drawing there. Returns false when stopped.
        /// </summary>
        private bool CheckAngles(List<CPData> Rows)
        {
            GpkTangentsData Settings = GpkTangentsAddIn.GTSettings;
            foreach (CPData Row in Rows)
            {
                if ((Row.CPType == CPType.PI || Row.CPType == CPType.PO) && Row.Curve == null
                    && Row.SpiralAh == null && Row.BearingBk != -1 && Row.BearingAh != -1)
                {
                    double Deflection = Math.Abs(COGOCalculations.CalculateDeflection(Row.BearingBk, Row.BearingAh));
                    string Station = Row.Station.ToString("#0+00.00");
                    if (Settings.CurveTol > 0 && Deflection >= Settings.CurveTol)
                    {
                        Warn("Missing curve at station " + Station + ".");
                    } // if missing curve
                    else if (Settings.KinkTol > 0 && Deflection >= Settings.KinkTol && Settings.ShowKinkPrompt)
                    {
                        if (MessageBox.Show("Kink of " + COGOCalculations.DeltaStringFromTwoBearings(Row.BearingBk, Row.BearingAh, true)
                            + " at station " + Station + ". Draw anyway?",
                            Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        {
                            return false;
                        } // if
                    } // else if kink
                } // if angle point without a curve
            } // foreach Row
            return true;
        } // CheckAngles

        /// <summary>
        /// Draws the cells and lines of every row, then the labels with the label symbology made
        /// active, and then sets the active settings back to what they were.
        /// </summary>
        private void DrawRows(List<CPData> Rows, AlignmentScale Scale)
        {
            Bentley.Interop.MicroStationDGN.Application ComApp = GpkTangentsAddIn.ComApp;
            Symbology SavedActive = Symbology.FromActive(true);
            if (GpkTangentsAddIn.GTSettings.CellLibraryFileName != "")
            {
                ComApp.AttachCellLibrary(GpkTangentsAddIn.GTSettings.CellLibraryFileName);
            } // if

            foreach (CPData Row in Rows)
            {
                if (Row.CPType == CPType.PI)
                {
                    PlaceCell(Scale.FtrPICell, Row.GPKPoint);
                } // if
                else if (Row.CPType == CPType.PC || Row.CPType == CPType.PT || Row.CPType == CPType.TS
                    || Row.CPType == CPType.SC || Row.CPType == CPType.CS || Row.CPType == CPType.ST)
                {
                    PlaceCell(Scale.FtrPCCell, Row.GPKPoint);
                } // else if

                if (Row.CPType == CPType.PI && (Row.Curve != null || Row.SpiralBk != null))
                {
                    GPKPointAccess BackPoint = Row.SpiralBk != null && Row.SpiralAh != null
                        ? COGOCalculations.PointFromXYZ(Row.SpiralBk.r1XCood, Row.SpiralBk.r1YCood, 0)
                        : COGOCalculations.PointFromXYZ(Row.Curve.pcXCood, Row.Curve.pcYCood, 0);
                    GPKPointAccess AheadPoint = Row.SpiralAh != null
                        ? COGOCalculations.PointFromXYZ(Row.SpiralAh.r2XCood, Row.SpiralAh.r2YCood, 0)
                        : COGOCalculations.PointFromXYZ(Row.Curve.ptXCood, Row.Curve.ptYCood, 0);
                    DrawLine(Scale.FtrTangLine, BackPoint, Row.GPKPoint);
                    DrawLine(Scale.FtrTangLine, Row.GPKPoint, AheadPoint);
                } // if tangent lines

                if (IsLabelled(Row) && Row.CPType != CPType.PI && Scale.FtrExtLine.Length > 0)
                {
                    DrawLine(Scale.FtrExtLine, Row.GPKPoint,
                        COGOCalculations.LocatePoint(Row.GPKPoint, SquareBearing(Row), Scale.FtrExtLine.Length));
                } // if extension line
            } // foreach Row

            LabelSymbology(Scale.FtrCPText).SetActive();
            Matrix3d Horizontal = ComApp.Matrix3dIdentity();
            for (int I = 0; I < Rows.Count; I++)
            {
                if (!IsLabelled(Rows[I]))
                {
                    continue;
                } // if
                List<string> LabelRows = Rows[I].LabelData(AdjacentType(Rows, I));
                for (int J = 0; J < LabelRows.Count; J++)
                {
                    Point3d Origin = COGOCalculations.Point3dFromGpkPoint(COGOCalculations.LocatePoint(Rows[I].GPKPoint,
                        SquareBearing(Rows[I]), Scale.FtrCPText.CLOffset + J * Scale.FtrCPText.LineSpace));
                    ComApp.ActiveModelReference.AddElement(ComApp.CreateTextElement1(null, LabelRows[J], ref Origin, ref Horizontal));
                } // for J
            } // for I
            SavedActive.SetActive();
        } // DrawRows

        private static bool IsLabelled(CPData Row)
        {
            return Row.CPType != CPType.CD && Row.CPType != CPType.SD;
        } // IsLabelled

        /// <summary>
        /// The bearing square to the row's own, toward the outside of the curve: to the left when
        /// the row turns right (SweepDir +1), else to the right.
        /// </summary>
        private static double SquareBearing(CPData Row)
        {
            double Bearing = Row.BearingAh != -1 ? Row.BearingAh : Row.BearingBk;
            return COGOCalculations.ValidatedBearing(Bearing + (Row.SweepDir == 1 ? -90 : 90));
        } // SquareBearing

        /// <summary>
        /// An equation is named after the row beside it at the same point, the next before the
        /// previous; any other row is passed its own type.
        /// </summary>
        private static CPType AdjacentType(List<CPData> Rows, int Index)
        {
            if (Rows[Index].CPType == CPType.EQ)
            {
                if (Index + 1 < Rows.Count && COGOCalculations.PointEqualsPoint(Rows[Index + 1].GPKPoint, Rows[Index].GPKPoint, .001))
                {
                    return Rows[Index + 1].CPType;
                } // if next
                if (Index > 0 && COGOCalculations.PointEqualsPoint(Rows[Index - 1].GPKPoint, Rows[Index].GPKPoint, .001))
                {
                    return Rows[Index - 1].CPType;
                } // if previous
            } // if EQ
            return Rows[Index].CPType;
        } // AdjacentType

        /// <summary>
        /// The text feature's symbology, with the settings' label font and the feature's text size
        /// where it names no font or height of its own.
        /// </summary>
        private static Symbology LabelSymbology(AlignmentFeature TextFeature)
        {
            Symbology Given = TextFeature.DrawSymbology ?? new Symbology();
            Symbology Label = new Symbology();
            Label.LevelName = Given.LevelName;
            Label.ColorValue = Given.ColorValue;
            Label.LineStyleName = Given.LineStyleName;
            Label.LineWeightValue = Given.LineWeightValue;
            Label.FontName = Given.FontName != "" ? Given.FontName : GpkTangentsAddIn.GTSettings.LabelFontName;
            Label.TextHeight = Given.TextHeight > 0 ? Given.TextHeight : TextFeature.TextSize;
            Label.TextWidth = Given.TextWidth > 0 ? Given.TextWidth : Label.TextHeight;
            Label.TextJust = Given.TextJust;
            return Label;
        } // LabelSymbology

        private static void PlaceCell(AlignmentFeature CellFeature, GPKPointAccess At)
        {
            if (CellFeature.CellName == "")
            {
                return;
            } // if
            Bentley.Interop.MicroStationDGN.Application ComApp = GpkTangentsAddIn.ComApp;
            Point3d Origin = COGOCalculations.Point3dFromGpkPoint(At);
            Point3d CellScale = ComApp.Point3dFromXY(CellFeature.CellScale, CellFeature.CellScale);
            CellScale.Z = CellFeature.CellScale;
            Matrix3d Rotation = ComApp.Matrix3dIdentity();
            AddWithSymbology(CellFeature, ComApp.CreateCellElement2(CellFeature.CellName, ref Origin, ref CellScale, true, ref Rotation));
        } // PlaceCell

        private static void DrawLine(AlignmentFeature LineFeature, GPKPointAccess From, GPKPointAccess To)
        {
            Point3d StartPoint = COGOCalculations.Point3dFromGpkPoint(From);
            Point3d EndPoint = COGOCalculations.Point3dFromGpkPoint(To);
            AddWithSymbology(LineFeature, GpkTangentsAddIn.ComApp.CreateLineElement2(null, ref StartPoint, ref EndPoint));
        } // DrawLine

        /// <summary>
        /// A feature whose symbology could not be read (null) leaves the element as created, with
        /// the active settings.
        /// </summary>
        private static void AddWithSymbology(AlignmentFeature Feature, MSElement NewElement)
        {
            if (Feature.DrawSymbology != null)
            {
                Feature.DrawSymbology.SetToElement(ref NewElement);
            } // if
            GpkTangentsAddIn.ComApp.ActiveModelReference.AddElement(NewElement);
        } // AddWithSymbology
    } // class GpkTangentsForm
} // TalroVan
