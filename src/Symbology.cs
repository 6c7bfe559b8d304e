/*
 * Holds a drawing symbology (level, color, line style, line weight and text settings). It can be
 * read from a settings element or copied from MicroStation's active settings, and it can be
 * applied to an element or back to the active settings. Unset values are marked by empty strings
 * and int.MinValue, and -1 stands for ByLevel color or weight. The accessors Level, Color,
 * LineStyle, LineWeight and Font turn the stored values into MicroStation values, falling back to
 * the active setting when a value is out of range, not found or fails to resolve. SetToElement and
 * SetActive both work through these accessors.
 */
namespace TalroVan
{
    #region using...
    using System;
    using Bentley.MicroStation;
    using Bentley.Interop.MicroStationDGN;
    using MSElement = Bentley.Interop.MicroStationDGN.Element;
    using System.Xml;
    using System.Windows.Forms;
    #endregion

    // generic symbology variable, setable from a node in user setings (xml) file
    public class Symbology
    {
        /// <summary>
        /// This is copied from the cmd attribute; no method shown here reads it.
        /// </summary>
        public string Command;
        /// <summary>
        /// Empty means that Level() returns the active level and that SetActive leaves the active
        /// level alone.
        /// </summary>
        public string LevelName;
        /// <summary>
        /// int.MinValue means unset and -1 means ByLevel. Color() passes through values from -1 to
        /// 255.
        /// </summary>
        public int ColorValue;
        public string LineStyleName;
        /// <summary>
        /// This uses the same sentinels as ColorValue. LineWeight() passes through values from -1
        /// to 31.
        /// </summary>
        public int LineWeightValue;
        /// <summary>
        /// Empty means that SetActive leaves the font, height, width and justification untouched.
        /// </summary>
        public string FontName;
        public double TextHeight;
        public double TextWidth;
        /// <summary>
        /// This stays center-center unless one of the nine recognised two-letter codes sets it.
        /// </summary>
        public MsdTextJustification TextJust;

        /// <summary>
        /// Every field is set to its unset value. As a result, Level, Color and LineWeight resolve
        /// to the active settings, and SetActive changes nothing.
        /// </summary>
        public Symbology()
        {
            Command = "";
            LevelName = "";
            ColorValue = int.MinValue;
            LineStyleName = "";
            LineWeightValue = int.MinValue;
            FontName = "";
            TextHeight = 0.0;
            TextWidth = 0.0;
            TextJust = MsdTextJustification.msdTextJustificationCenterCenter;
        } // Symbology

        public Symbology(string LevelName, string ColorName, string LineStyleName, string LineWeightName)
        {
            this.Command = "";
            this.LevelName = LevelName;
            // ByLevel maps to -1, and any other text is parsed as an integer. Text that fails to
            // parse, including an empty string, becomes int.MinValue. For example, "3" gives 3,
            // while "red" gives int.MinValue.
            if (ColorName == "ByLevel")
            {
                ColorValue = -1;
            } // if ByLevel
            else
            {
                try
                {
                    ColorValue = Convert.ToInt32(ColorName);
                } // try
                catch
                {
                    ColorValue = int.MinValue;
                } // catch
            } // else not ByLevel

            this.LineStyleName = LineStyleName;
            // Weight follows the same ByLevel and integer rules as color, so "ByLevel" gives -1
            // and "abc" gives int.MinValue.
            if (LineWeightName == "ByLevel")
            {
                LineWeightValue = -1;
            } // if ByLevel
            else
            {
                try
                {
                    LineWeightValue = Convert.ToInt32(LineWeightName);
                } // try
                catch
                {
                    LineWeightValue = int.MinValue;
                } // catch
            } // else not ByLevel
            this.FontName = "";
            this.TextHeight = 0.0;
            this.TextWidth = 0.0;
            this.TextJust = MsdTextJustification.msdTextJustificationCenterCenter;
        } // Symbology

        /// <summary>
        /// Color and weight are parsed as in the four-argument constructor. The text settings are
        /// stored exactly as passed.
        /// </summary>
        public Symbology(string LevelName, string ColorName, string LineStyleName, string LineWeightName,
            string FontNameNew, double TextHeightNew, double TextWidthNew, MsdTextJustification TextJustNew)
        {
            this.Command = "";
            this.LevelName = LevelName;
            if (ColorName == "ByLevel")
            {
                ColorValue = -1;
            } // if ByLevel
            else
            {
                try
                {
                    ColorValue = Convert.ToInt32(ColorName);
                } // try
                catch
                {
                    ColorValue = int.MinValue;
                } // catch
            } // else not ByLevel

            this.LineStyleName = LineStyleName;
            if (LineWeightName == "ByLevel")
            {
                LineWeightValue = -1;
            } // if ByLevel
            else
            {
                try
                {
                    LineWeightValue = Convert.ToInt32(LineWeightName);
                } // try
                catch
                {
                    LineWeightValue = int.MinValue;
                } // catch
            } // else not ByLevel
            this.FontName = FontNameNew;
            this.TextHeight = TextHeightNew;
            this.TextWidth = TextWidthNew;
            this.TextJust = TextJustNew;
        } // Symbology

        /// <summary>
        /// Takes a snapshot of the active level, color, line style and weight. Text values are
        /// copied only when ForText is true and a text style exists. The font name is copied only
        /// when that style has a font; otherwise FontName stays empty.
        /// </summary>
        public static Symbology FromActive(bool ForText)
        {
            Symbology ActiveSymbology = new Symbology();

            ActiveSymbology.LevelName = GpkTangentsAddIn.ComApp.ActiveSettings.Level.Name;
            ActiveSymbology.ColorValue = GpkTangentsAddIn.ComApp.ActiveSettings.Color;
            ActiveSymbology.LineStyleName = GpkTangentsAddIn.ComApp.ActiveSettings.LineStyle.Name;
            ActiveSymbology.LineWeightValue = GpkTangentsAddIn.ComApp.ActiveSettings.LineWeight;
            if ((ForText) && (GpkTangentsAddIn.ComApp.ActiveSettings.TextStyle != null))
            {
                if (GpkTangentsAddIn.ComApp.ActiveSettings.TextStyle.Font != null)
                {
                    ActiveSymbology.FontName = GpkTangentsAddIn.ComApp.ActiveSettings.TextStyle.Font.Name;
                } // if
                ActiveSymbology.TextHeight = GpkTangentsAddIn.ComApp.ActiveSettings.TextStyle.Height;
                ActiveSymbology.TextWidth = GpkTangentsAddIn.ComApp.ActiveSettings.TextStyle.Width;
                ActiveSymbology.TextJust = GpkTangentsAddIn.ComApp.ActiveSettings.TextStyle.Justification;
            }
            return ActiveSymbology;
        } // FromActive

        /// <summary>
        /// Missing string attributes become empty, which leaves color and weight unset through the
        /// constructor's parse failure. If anything outside the inner height and width try throws,
        /// the result is null rather than a default Symbology.
        /// </summary>
        public static Symbology FromXmlNode(XmlNode SymbologyNode)
        {
            Symbology NodeSymbology = new Symbology();

            try
            {
                // Get Attributes
                XmlAttribute TheAttribute;
                string LevelName = "";
                string ColorName = "";
                string LineStyleName = "";
                string LineWeightName = "";
                string FontNameNew = "";
                double TextHeightNew = 0.0;
                double TextWidthNew = 0.0;
                MsdTextJustification TextJustNew = MsdTextJustification.msdTextJustificationCenterCenter;

                TheAttribute = SymbologyNode.Attributes["levelName"];
                if (TheAttribute != null)
                {
                    LevelName = TheAttribute.Value;
                } // if

                TheAttribute = SymbologyNode.Attributes["colorName"];
                if (TheAttribute != null)
                {
                    ColorName = TheAttribute.Value;
                } // if

                TheAttribute = SymbologyNode.Attributes["lineStyleName"];
                if (TheAttribute != null)
                {
                    LineStyleName = TheAttribute.Value;
                } // if

                TheAttribute = SymbologyNode.Attributes["lineWeightName"];
                if (TheAttribute != null)
                {
                    LineWeightName = TheAttribute.Value;
                } // if

                TheAttribute = SymbologyNode.Attributes["fontName"];
                if (TheAttribute != null)
                {
                    FontNameNew = TheAttribute.Value;
                } // if

                // Height and width share one try. A bad textHeight leaves both at 0.0, because
                // textWidth is then never read. A bad textWidth keeps the height that was already
                // parsed.
                try
                {
                    TheAttribute = SymbologyNode.Attributes["textHeight"];
                    if (TheAttribute != null)
                    {
                        TextHeightNew = Convert.ToDouble(TheAttribute.Value);
                    } // if

                    TheAttribute = SymbologyNode.Attributes["textWidth"];
                    if (TheAttribute != null)
                    {
                        TextWidthNew = Convert.ToDouble(TheAttribute.Value);
                    } // if
                } // try
                catch { } // catch

                TheAttribute = SymbologyNode.Attributes["textJustification"];
                if (TheAttribute != null)
                {
                    // The first letter is L, C or R and the second is B, C or T, and matching is
                    // case-sensitive. For example, "RT" gives right-top, while "rt" or an unknown
                    // code keeps center-center.
                    if (TheAttribute.Value == "LB")
                    {
                        TextJustNew = MsdTextJustification.msdTextJustificationLeftBaseline;
                    } // if LB
                    else if (TheAttribute.Value == "LC")
                    {
                        TextJustNew = MsdTextJustification.msdTextJustificationLeftCenter;
                    } // if LC
                    else if (TheAttribute.Value == "LT")
                    {
                        TextJustNew = MsdTextJustification.msdTextJustificationLeftTop;
                    } // if LT
                    else if (TheAttribute.Value == "CB")
                    {
                        TextJustNew = MsdTextJustification.msdTextJustificationCenterBaseline;
                    } // if CB
                    else if (TheAttribute.Value == "CC")
                    {
                        TextJustNew = MsdTextJustification.msdTextJustificationCenterCenter;
                    } // if CC
                    else if (TheAttribute.Value == "CT")
                    {
                        TextJustNew = MsdTextJustification.msdTextJustificationCenterTop;
                    } // if CT
                    else if (TheAttribute.Value == "RB")
                    {
                        TextJustNew = MsdTextJustification.msdTextJustificationRightBaseline;
                    } // if RB
                    else if (TheAttribute.Value == "RC")
                    {
                        TextJustNew = MsdTextJustification.msdTextJustificationRightCenter;
                    } // if RC
                    else if (TheAttribute.Value == "RT")
                    {
                        TextJustNew = MsdTextJustification.msdTextJustificationRightTop;
                    } // if RT
                } // if TheAttribute

                // The full constructor is used so that ColorName and LineWeightName go through the
                // ByLevel and integer parsing.
                NodeSymbology = new Symbology(LevelName, ColorName, LineStyleName, LineWeightName,
                                              FontNameNew, TextHeightNew, TextWidthNew, TextJustNew);
                // cmd is set after construction because no constructor takes a command.
                TheAttribute = SymbologyNode.Attributes["cmd"];
                if (TheAttribute != null)
                {
                    NodeSymbology.Command = TheAttribute.Value;
                } // if
            } // try
            catch
            {
                NodeSymbology = null;
            } // catch
            return NodeSymbology;
        } // FromXmlNode

        /// <summary>
        /// An empty name, a name the design file's level Find does not match, and a lookup that
        /// throws all return the active level.
        /// </summary>
        public Bentley.Interop.MicroStationDGN.Level Level()
        {
            Bentley.Interop.MicroStationDGN.Level NewLevel = null;

            if (LevelName == "")
            {
                // if level name is not specified, return currently active level
                NewLevel = GpkTangentsAddIn.ComApp.ActiveSettings.Level;
            } // if no level name specified
            else
            {
                try
                {
                    NewLevel = GpkTangentsAddIn.ComApp.ActiveDesignFile.Levels.Find(LevelName,
                        null);
                    if (NewLevel == null)
                    {
                        // if level is not found, return currently active level
                        NewLevel = GpkTangentsAddIn.ComApp.ActiveSettings.Level;
                    } // if level not found
                } // try
                catch
                {
                    // if level lookup fails, return currently active level
                    NewLevel = GpkTangentsAddIn.ComApp.ActiveSettings.Level;
                } // catch
            } // else valid level name specified
            return NewLevel;
        } // Level


        /// <summary>
        /// Stored values from -1 to 255 are returned unchanged. Anything else, including the
        /// int.MinValue sentinel, returns the active color. For example, 300 gives the active
        /// color, while -1 stays -1.
        /// </summary>
        public int Color()
        {
            int NewColor;

            if ((ColorValue < -1) || (ColorValue > 255))
            {
                // if color value is not specified, return currently active color
                NewColor = GpkTangentsAddIn.ComApp.ActiveSettings.Color;
            } // if
            else
            {
                NewColor = ColorValue;
            } // else valid color specified
            return NewColor;
        } // Color

        /// <summary>
        /// ByLevel is special-cased to the application's ByLevel line style. Any other name,
        /// including an empty one, is passed to Find, and a null result or an exception falls back
        /// to the active line style.
        /// </summary>
        public Bentley.Interop.MicroStationDGN.LineStyle LineStyle()
        {
            Bentley.Interop.MicroStationDGN.LineStyle NewLineStyle = null;

            if (LineStyleName == "ByLevel")
            {
                // if LineStyleName is "ByLevel", return default
                NewLineStyle = GpkTangentsAddIn.ComApp.ByLevelLineStyle();
            } // if ByLevel
            else
            {
                try
                {
                    NewLineStyle = GpkTangentsAddIn.ComApp.ActiveDesignFile.LineStyles.Find(LineStyleName,
                        null);
                } // try
                catch { } // catch
            } // else kind of Line style specified

            if (NewLineStyle == null)
            {
                // if line style is not found, return currently active line style
                NewLineStyle = GpkTangentsAddIn.ComApp.ActiveSettings.LineStyle;
            } // if no line style found

            return NewLineStyle;
        } // LineStyle

        /// <summary>
        /// Stored values from -1 to 31 pass through, and anything outside that range returns the
        /// active weight. For example, 40 gives the active weight, while 5 stays 5.
        /// </summary>
        public int LineWeight()
        {
            int NewLineWeight;

            if ((LineWeightValue < -1) || (LineWeightValue > 31))
            {
                // if line weight is not specified, return currently active line weight
                NewLineWeight = GpkTangentsAddIn.ComApp.ActiveSettings.LineWeight;
            } // no valid line weight specified
            else
            {
                NewLineWeight = LineWeightValue;
            } // else valid line number specified
            return NewLineWeight;
        } // LineWeight

        /// <summary>
        /// Only Windows TrueType fonts are searched. If none matches, the active text style's font
        /// is returned. An exception, including one while reading the active font, yields null,
        /// which SetActive checks for.
        /// </summary>
        public Bentley.Interop.MicroStationDGN.Font Font()
        {
            Bentley.Interop.MicroStationDGN.Font NewFont = null;

            try
            {
                NewFont = GpkTangentsAddIn.ComApp.ActiveDesignFile.Fonts.Find(MsdFontType.msdFontTypeWindowsTrueType,
                    FontName, null);
                if (NewFont == null)
                {
                    NewFont = GpkTangentsAddIn.ComApp.ActiveSettings.TextStyle.Font;
                } // if
            } // try
            catch { } // catch
            return NewFont;
        } // Font

        /// <summary>
        /// Applies level, color, line style and weight in that order through the resolving
        /// accessors. It returns 0 on success or 1 if any step throws; the steps before the failing
        /// one stay applied to the element.
        /// </summary>
        public int SetToElement(ref MSElement Element)
        {
            int RetVal = 0;
            try
            {
                Element.let_Level(Level());
                Element.Color = Color();
                Element.let_LineStyle(LineStyle());
                Element.LineWeight = LineWeight();
            } // try
            catch
            {
                RetVal = 1;
            } // catch
            return RetVal;
        } // SetToElement

        /// <summary>
        /// Writes only the values that were given, skipping empty names and int.MinValue; a ByLevel
        /// value of -1 counts as given. Height, width and justification are written only when
        /// FontName is non-empty, even if the font lookup returns null.
        /// </summary>
        public void SetActive()
        {
            try
            {
                if (LevelName != "") GpkTangentsAddIn.ComApp.ActiveSettings.let_Level(Level());

                if (ColorValue != int.MinValue) GpkTangentsAddIn.ComApp.ActiveSettings.Color = Color();

                if (LineStyleName != "") GpkTangentsAddIn.ComApp.ActiveSettings.let_LineStyle(LineStyle());

                if (LineWeightValue != int.MinValue) GpkTangentsAddIn.ComApp.ActiveSettings.LineWeight = LineWeight();

                if (FontName != "")
                {
                    Bentley.Interop.MicroStationDGN.Font TheFont = Font();
                    if (TheFont != null)
                    {
                        GpkTangentsAddIn.ComApp.ActiveSettings.TextStyle.let_Font(TheFont);
                    } // if font exists
                    GpkTangentsAddIn.ComApp.ActiveSettings.TextStyle.Height = TextHeight;
                    GpkTangentsAddIn.ComApp.ActiveSettings.TextStyle.Width = TextWidth;
                    GpkTangentsAddIn.ComApp.ActiveSettings.TextStyle.Justification = TextJust;
                } // if
            } // try
            catch (Exception TheException)
            {
                // The error is reported and not rethrown, so any settings written before the
                // failing step stay changed.
                MessageBox.Show("Error setting the active settings: " + TheException.Message,
                    "Set Active Symbology",
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
            } // catch
        } // SetActive
    } // class Symbology
} // TalroVan
