/*
 * The rules of the settings reader, GpkTangentsData.FromXMLFile, and of Symbology: what it reads
 * from a feature's element, how it falls back to the active settings, and what it writes.
 */
namespace TalroVan.Tests
{
    #region using...
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;
    using Bentley.Interop.MicroStationDGN;
    using Xunit;
    #endregion

    public class SettingsTests
    {
        /// <summary>
        /// Writes the XML to a fixed temporary file and reads it while dialogs are answered OK,
        /// recording their texts in Seen.
        /// </summary>
        private static GpkTangentsData Read(string Xml, out List<string> Seen)
        {
            string FileName = Path.Combine(Path.GetTempPath(), "gpktangents-settings.xml");
            File.WriteAllText(FileName, Xml);
            GpkTangentsData Data = null;
            Seen = TestHost.Answering(DialogResult.OK, () => Data = GpkTangentsData.FromXMLFile(FileName));
            return Data;
        } // Read

        private static Symbology FromNode(string Xml)
        {
            XmlDocument Document = new XmlDocument();
            Document.LoadXml(Xml);
            // The root element itself is passed as the feature node.
            return Symbology.FromXmlNode(Document.DocumentElement);
        } // FromNode

        [Fact]
        public void MissingFileGivesDefaults()
        {
            // A missing file gives a settings object with empty values, not null, and no message
            // is shown.
            GpkTangentsData Data = GpkTangentsData.FromXMLFile(Path.Combine(Path.GetTempPath(), "gpktangents-none.xml"));
            Assert.Equal("", Data.FullFileName);
            Assert.Empty(Data.AlignmentTypes);
        } // MissingFileGivesDefaults

        [Fact]
        public void BadVersionOrMalformedFileGivesNullAfterWarning()
        {
            List<string> Seen;
            // An unreadable version and malformed XML each give null after exactly one message.
            Assert.Null(Read("<GPKTangentsSettings version=\"1.x\"/>", out Seen));
            Assert.Single(Seen);
            Assert.Null(Read("<GPKTangentsSettings><HelpFile></GPKTangentsSettings>", out Seen));
            Assert.Single(Seen);
        } // BadVersionOrMalformedFileGivesNullAfterWarning

        [Fact]
        public void ReadsValuesKeepsFirstOfRepeatedNameAndDefaultsTheRest()
        {
            List<string> Seen;
            GpkTangentsData Data = Read("<GPKTangentsSettings version=\"2\"><GlobalValues potToleranceSeconds=\"36\""
                + " missingCurveToleranceDegrees=\"2.5\" kinkToleranceSeconds=\"90\" showKinkTolerancePrompt=\"y\"/>"
                + "<AlignmentTypes><AlignmentType name=\"A\"><Scales><Scale name=\"S\"><Features>"
                + "<PI_Cell cellName=\"PI\" cellScale=\"big\"/><ControlPoint_Text clOffset=\"4\" lineSpace=\"2\"/></Features></Scale>"
                + "<Scale name=\"S\"><Features><PI_Cell cellName=\"other\"/></Features></Scale></Scales></AlignmentType>"
                + "<AlignmentType name=\"A\"/><AlignmentType name=\"B\"/></AlignmentTypes></GPKTangentsSettings>", out Seen);
            Assert.Empty(Seen);
            // Seconds become degrees: 36" / 3600 = 0.01°, and 90" / 3600 = 0.025°. The curve
            // tolerance is already in degrees and stays 2.5.
            Assert.Equal(0.01, Data.POTTol, 12);
            Assert.Equal(2.5, Data.CurveTol);
            Assert.Equal(0.025, Data.KinkTol, 12);
            // The value "y" reads as true.
            Assert.True(Data.ShowKinkPrompt);
            // A repeated type name "A" keeps only the first entry, and the order of first
            // appearance is kept.
            Assert.Equal(new[] { "A", "B" }, Data.AlignmentTypes.Cast<AlignmentType>().Select(T => T.Name));
            // The second scale named "S" is dropped, so the PI cell is "PI" and not "other".
            AlignmentScale Scale = Data.AlignmentTypes["A"].Scales.Cast<AlignmentScale>().Single();
            Assert.Equal("PI", Scale.FtrPICell.CellName);
            // The non-numeric cellScale "big" gives 1.0.
            Assert.Equal(1.0, Scale.FtrPICell.CellScale);
            Assert.Equal(4, Scale.FtrCPText.CLOffset);
            Assert.Equal(2, Scale.FtrCPText.LineSpace);
            // A feature missing from the XML gives length 0 and colour int.MinValue.
            Assert.Equal(0, Scale.FtrExtLine.Length);
            Assert.Equal(int.MinValue, Scale.FtrExtLine.DrawSymbology.ColorValue);
        } // ReadsValuesKeepsFirstOfRepeatedNameAndDefaultsTheRest

        [Fact]
        public void FromXmlNodeParsesByLevelNumbersAndJustification()
        {
            Symbology Given = FromNode("<F levelName=\"L\" colorName=\"ByLevel\" lineWeightName=\"7\" textHeight=\"2\" textWidth=\"3\"/>");
            Assert.Equal("L", Given.LevelName);
            // "ByLevel" reads as -1 for both colour and line weight. An unknown colour name such
            // as "red" gives int.MinValue.
            Assert.Equal(-1, Given.ColorValue);
            Assert.Equal(7, Given.LineWeightValue);
            Assert.Equal(3, Given.TextWidth);
            Given = FromNode("<F colorName=\"red\" lineWeightName=\"ByLevel\" textHeight=\"x\" textWidth=\"3\" textJustification=\"rt\"/>");
            Assert.Equal(int.MinValue, Given.ColorValue);
            Assert.Equal(-1, Given.LineWeightValue);
            // With textHeight "x", TextWidth reads 0 even though textWidth is "3".
            Assert.Equal(0, Given.TextWidth);
            // Lower-case "rt" does not match "RT" and gives centre-centre.
            Assert.Equal(MsdTextJustification.msdTextJustificationCenterCenter, Given.TextJust);
            // Each code is the horizontal part (L, C, R) followed by the vertical part (B, C, T).
            string[] Codes = { "LB", "LC", "LT", "CB", "CC", "CT", "RB", "RC", "RT" };
            MsdTextJustification[] Expected = { MsdTextJustification.msdTextJustificationLeftBaseline,
                MsdTextJustification.msdTextJustificationLeftCenter, MsdTextJustification.msdTextJustificationLeftTop,
                MsdTextJustification.msdTextJustificationCenterBaseline, MsdTextJustification.msdTextJustificationCenterCenter,
                MsdTextJustification.msdTextJustificationCenterTop, MsdTextJustification.msdTextJustificationRightBaseline,
                MsdTextJustification.msdTextJustificationRightCenter, MsdTextJustification.msdTextJustificationRightTop };
            // Each code maps to its own MicroStation justification, in the same order as Expected.
            Assert.Equal(Expected, Codes.Select(C => FromNode("<F textJustification=\"" + C + "\"/>").TextJust).ToArray());
        } // FromXmlNodeParsesByLevelNumbersAndJustification

        [Fact]
        public void AccessorsFallBackToActiveSettings()
        {
            TestHost.LoadAddIn();
            Settings Active = GpkTangentsAddIn.ComApp.ActiveSettings;
            Level DefaultLevel = Active.Level;
            // The active level is one that the design file doesn't hold, so a fallback shows.
            Active.let_Level(new Level("Work"));
            // The arguments are the level, colour, line style and weight names, in the order the
            // SetToElement check below bears out.
            Symbology Unknown = new Symbology("Nowhere", "300", "dashes", "40");
            Unknown.FontName = "No Such Font";
            // An unknown level name and a blank Symbology both resolve to the active level "Work".
            Assert.Equal("Work Work", Unknown.Level().Name + " " + new Symbology().Level().Name);
            // Each unreadable value falls back to the matching active setting.
            Assert.Equal(Active.Color, Unknown.Color());
            Assert.Same(Active.LineStyle, Unknown.LineStyle());
            Assert.Equal(Active.LineWeight, Unknown.LineWeight());
            Assert.Same(Active.TextStyle.Font, Unknown.Font());
            Symbology Known = new Symbology("default", "-1", "7", "31");
            Known.FontName = "DejaVu Sans";
            // The name "default" resolves to the level that was active before "Work" was set.
            Assert.Same(DefaultLevel, Known.Level());
            Assert.Equal(-1, Known.Color());
            Assert.Equal("7", Known.LineStyle().Name);
            Assert.Equal(31, Known.LineWeight());
            Assert.Equal(MsdFontType.msdFontTypeWindowsTrueType, Known.Font().Type);
            // The line style name "ByLevel" resolves to the application's by-level line style.
            Assert.Same(GpkTangentsAddIn.ComApp.ByLevelLineStyle(), new Symbology("", "", "ByLevel", "").LineStyle());
            // The original active level is put back for the tests that run after this one.
            Active.let_Level(DefaultLevel);
        } // AccessorsFallBackToActiveSettings

        [Fact]
        public void SetToElementAndSetActiveWriteTheGivenValues()
        {
            TestHost.LoadAddIn();
            Bentley.Interop.MicroStationDGN.Application ComApp = GpkTangentsAddIn.ComApp;
            Point3d Start = ComApp.Point3dFromXY(0, 0);
            Element Line = ComApp.CreateLineElement2(null, ref Start, ref Start);
            // SetToElement returns 0 and writes a "ByLevel" weight as -1.
            Assert.Equal(0, new Symbology("Default", "5", "3", "ByLevel").SetToElement(ref Line));
            Assert.Equal("Default 5 3 -1", Line.Level.Name + " " + Line.Color + " " + Line.LineStyle.Name + " " + Line.LineWeight);

            // The active symbology is saved, to compare against below and to put back at the end.
            Symbology Saved = Symbology.FromActive(true);
            Symbology ColorOnly = new Symbology();
            ColorOnly.ColorValue = 9;
            ColorOnly.TextHeight = 4;
            // Only the colour is applied here: the weight, the line style and the text height stay
            // as they were saved.
            ColorOnly.SetActive();
            Assert.Equal(9, ComApp.ActiveSettings.Color);
            Assert.Equal(Saved.LineWeightValue, ComApp.ActiveSettings.LineWeight);
            Assert.Equal(Saved.LineStyleName, ComApp.ActiveSettings.LineStyle.Name);
            Assert.Equal(Saved.TextHeight, ComApp.ActiveSettings.TextStyle.Height);
            ColorOnly.FontName = "No Such Font";
            ColorOnly.SetActive();
            // Once a font name is given, the text height of 4 is applied. The unknown font itself
            // leaves the active font as it was.
            Assert.Equal(4, ComApp.ActiveSettings.TextStyle.Height);
            Assert.Equal(Saved.FontName, ComApp.ActiveSettings.TextStyle.Font.Name);
            // Restores the saved symbology; the colour check confirms it was applied.
            Saved.SetActive();
            Assert.Equal(Saved.ColorValue, ComApp.ActiveSettings.Color);
        } // SetToElementAndSetActiveWriteTheGivenValues
    } // class SettingsTests
} // TalroVan.Tests
