/*
 * Reads the add-in's settings XML into one object. It holds help and cell library paths, three
 * angle tolerances, a kink-prompt flag, the label font name and a tree of alignment types, each
 * with named scales carrying five drawing features. FromXMLFile copies the settings element into
 * memory and walks it top-down, building each type and scale completely before offering it to a
 * collection whose Add keeps the first entry for a repeated name. Each feature's symbology is
 * parsed by Symbology.FromXmlNode from the same element that holds the feature's own attributes.
 * An unparsable optional number is skipped and keeps its default, while a structural failure shows
 * a warning and yields null.
 */
namespace TalroVan
{
    #region using...
    using System;
    using System.IO;
    using System.Xml;
    using System.Windows.Forms;
    #endregion

    public class GpkTangentsData
    {
        /// <summary>
        /// This is set only once the file is found to exist, so an empty value on a returned object
        /// means the path did not exist.
        /// </summary>
        public string FullFileName;
        /// <summary>
        /// This stays null, not empty, when the settings element has no units attribute, because
        /// GetAttribute returns null.
        /// </summary>
        public string Units;
        /// <summary>
        /// The value is 0.0 unless a version attribute is present and parses.
        /// </summary>
        public double Version;
        public string HelpFileName;
        public string CellLibraryFileName;
        /// <summary>
        /// The value is held in degrees, because the loader divides the file's seconds by 3600.
        /// </summary>
        public double POTTol;
        /// <summary>
        /// The file gives this value in degrees already, so it is stored without conversion.
        /// </summary>
        public double CurveTol;
        /// <summary>
        /// Like POTTol, this is converted from the file's seconds to degrees.
        /// </summary>
        public double KinkTol;
        /// <summary>
        /// This is true only when the file's flag reads Y, in either case.
        /// </summary>
        public bool ShowKinkPrompt;
        public string LabelFontName;
        public AlignmentTypes AlignmentTypes;

        /// <summary>
        /// These defaults are what callers see for any value the file omits or that fails to parse.
        /// </summary>
        public GpkTangentsData()
        {
            this.FullFileName = "";
            this.Units = "";
            this.Version = 0.0;
            this.HelpFileName = "";
            this.CellLibraryFileName = "";
            this.POTTol = 0.0;
            this.CurveTol = 0.0;
            this.KinkTol = 0.0;
            this.ShowKinkPrompt = false;
            this.LabelFontName = "";
            this.AlignmentTypes = new AlignmentTypes();
        } // GpkTangentsData

        /// <summary>
        /// There are three possible results. A filled object is returned on success. A default
        /// object with an empty FullFileName is returned when the file does not exist. Null is
        /// returned after any error that escapes the per-attribute handlers, and that error is
        /// shown in a message box first.
        /// </summary>
        public static GpkTangentsData FromXMLFile(string FullFileName)
        {
            GpkTangentsData TheGpkTangentsData = new GpkTangentsData();

            // A missing file is not treated as an error: no message is shown, and the default
            // object falls through to the final return.
            if (File.Exists(FullFileName))
            {
                TheGpkTangentsData.FullFileName = FullFileName;
                XmlReaderSettings ReaderSettings = new XmlReaderSettings();
                // Fragment conformance relaxes the single-root document rule. Dropping whitespace
                // and comments means the child lists walked below hold only the nodes that the
                // name tests look at.
                ReaderSettings.ConformanceLevel = ConformanceLevel.Fragment;
                ReaderSettings.IgnoreWhitespace = true;
                ReaderSettings.IgnoreComments = true;

                XmlDocument xDoc = new XmlDocument();
                XmlReader xReader;
                try
                {
                    // The using block disposes the reader even when parsing throws. The
                    // XmlDocument is never loaded; it only supplies ReadNode.
                    using (xReader = XmlReader.Create(FullFileName, ReaderSettings))
                    {
                        // This skips ahead to the first GPKTangentsSettings element. If there is
                        // none, the reader ends at end of file and both attribute reads return
                        // null.
                        xReader.ReadToFollowing("GPKTangentsSettings");
                        TheGpkTangentsData.Units = xReader.GetAttribute("units");
                        string VersionStr = xReader.GetAttribute("version");
                        // Version is optional. When present, it is parsed with the current
                        // culture's number format. A bad value is not caught here, so it reaches
                        // the outer catch and the whole load returns null.
                        if (!string.IsNullOrEmpty(VersionStr))
                        {
                            TheGpkTangentsData.Version = Convert.ToDouble(VersionStr);
                        } // if
                        // ReadNode copies the settings element and its whole subtree into an
                        // XmlNode, which the loops then walk in memory. It returns null at end of
                        // file, which turns into the format error below.
                        XmlNode ParentNode = xDoc.ReadNode(xReader);
                        if (ParentNode == null)
                        {
                            // The message of this exception is what the catch at the end shows to
                            // the user.
                            throw new FormatException("Invalid Culvert List File Format");
                        } // if settings file is invalid, no parent node

                        // read the XML file
                        XmlAttribute TheAttribute;
                        // These working variables are reused across all iterations. Each one is
                        // reassigned before it is read.
                        AlignmentScale TheAlignmentScale;
                        AlignmentType TheAlignmentType;

                        // Top-level children are matched by exact, case-sensitive name, and
                        // unknown elements are ignored. A repeated HelpFile, CellLibraryFile or
                        // GlobalValues element overwrites the earlier values. A repeated
                        // AlignmentTypes element adds to the same type collection.
                        foreach (XmlNode SettingsNode in ParentNode.ChildNodes)
                        {
                            // Help file
                            if (SettingsNode.Name == "HelpFile")
                            {
                                // attributes: path
                                TheAttribute = SettingsNode.Attributes["path"];
                                if (TheAttribute != null)
                                {
                                    // The path is stored as written and is not checked here for
                                    // existence.
                                    TheGpkTangentsData.HelpFileName = TheAttribute.Value;
                                } // if
                            } // Help file

                            // Cell library file
                            else if (SettingsNode.Name == "CellLibraryFile")
                            {
                                // attributes: path
                                TheAttribute = SettingsNode.Attributes["path"];
                                if (TheAttribute != null)
                                {
                                    TheGpkTangentsData.CellLibraryFileName = TheAttribute.Value;
                                } // if
                            } // Cell library file

                            // GlobalValues
                            else if (SettingsNode.Name == "GlobalValues")
                            {
                                // Each numeric attribute has its own empty catch, so one
                                // unparsable value leaves only that field at its default of 0.0.
                                TheAttribute = SettingsNode.Attributes["potToleranceSeconds"];
                                if (TheAttribute != null)
                                {
                                    try
                                    {
                                        TheGpkTangentsData.POTTol = Convert.ToDouble(TheAttribute.Value);
                                        // This converts seconds to degrees. For example,
                                        // potToleranceSeconds of 30 gives 30 / 3600 = 0.008333
                                        // degrees. If the parse above throws, this division is
                                        // skipped and POTTol stays 0.0.
                                        TheGpkTangentsData.POTTol /= 3600.0;
                                    } // try
                                    catch { } // catch
                                } // if

                                TheAttribute = SettingsNode.Attributes["missingCurveToleranceDegrees"];
                                if (TheAttribute != null)
                                {
                                    try
                                    {
                                        // No division is applied here, because the attribute is
                                        // named in degrees. A value of 2 stays 2.
                                        TheGpkTangentsData.CurveTol = Convert.ToDouble(TheAttribute.Value);
                                    } // try
                                    catch { } // catch
                                } // if

                                TheAttribute = SettingsNode.Attributes["kinkToleranceSeconds"];
                                if (TheAttribute != null)
                                {
                                    try
                                    {
                                        TheGpkTangentsData.KinkTol = Convert.ToDouble(TheAttribute.Value);
                                        // This uses the same seconds-to-degrees conversion. For
                                        // example, kinkToleranceSeconds of 90 gives 90 / 3600 =
                                        // 0.025 degrees.
                                        TheGpkTangentsData.KinkTol /= 3600.0;
                                    } // try
                                    catch { } // catch
                                } // if

                                TheAttribute = SettingsNode.Attributes["showKinkTolerancePrompt"];
                                if (TheAttribute != null)
                                {
                                    try
                                    {
                                        // The value is upper-cased before comparison, so y and Y
                                        // both turn the prompt on. Any other value, including an
                                        // empty one, turns it off.
                                        if (TheAttribute.Value.ToUpper() == "Y")
                                        {
                                            TheGpkTangentsData.ShowKinkPrompt = true;
                                        } // if
                                        else
                                        {
                                            TheGpkTangentsData.ShowKinkPrompt = false;
                                        } // else
                                    } // try
                                    catch { } // catch
                                } // if

                                TheAttribute = SettingsNode.Attributes["labelingFontName"];
                                if (TheAttribute != null)
                                {
                                    // Only the name is stored; it is not matched against installed
                                    // fonts here.
                                    TheGpkTangentsData.LabelFontName = TheAttribute.Value;
                                } // if
                            } // GlobalValues

                            // Alignment types
                            else if (SettingsNode.Name == "AlignmentTypes")
                            {
                                // Only children named AlignmentType are read; any other child is
                                // skipped.
                                foreach (XmlNode AlignmentTypeNode in SettingsNode.ChildNodes)
                                {
                                    if (AlignmentTypeNode.Name == "AlignmentType")
                                    {
                                        // A type without a name attribute is skipped together with
                                        // all its scales.
                                        TheAttribute = AlignmentTypeNode.Attributes["name"];
                                        if (TheAttribute != null)
                                        {
                                            // A fresh type is filled completely before it is
                                            // offered to the collection. If a type with the same
                                            // name already exists, all scales read under this one
                                            // are dropped.
                                            TheAlignmentType = new AlignmentType(TheAttribute.Value);
                                            foreach (XmlNode ScalesNode in AlignmentTypeNode.ChildNodes)
                                            {
                                                if (ScalesNode.Name == "Scales")
                                                {
                                                    foreach (XmlNode ScaleNode in ScalesNode.ChildNodes)
                                                    {
                                                        if (ScaleNode.Name == "Scale")
                                                        {
                                                            // TheAttribute is reused here. The type name was
                                                            // already copied into TheAlignmentType, so
                                                            // overwriting the variable does not change the type.
                                                            TheAttribute = ScaleNode.Attributes["name"];
                                                            if (TheAttribute != null)
                                                            {
                                                                // The scale starts with five default features, and
                                                                // only the features found below replace them.
                                                                TheAlignmentScale = new AlignmentScale(TheAttribute.Value);
                                                                foreach (XmlNode FeaturesNode in ScaleNode.ChildNodes)
                                                                {
                                                                    if (FeaturesNode.Name == "Features")
                                                                    {
                                                                        // Feature elements are matched by exact name. A
                                                                        // feature repeated within one Features element
                                                                        // replaces the earlier one, because each branch
                                                                        // builds a new AlignmentFeature.
                                                                        foreach (XmlNode FeatureNode in FeaturesNode.ChildNodes)
                                                                        {
                                                                            if (FeatureNode.Name == "PI_Cell")
                                                                            {
                                                                                TheAlignmentScale.FtrPICell = new AlignmentFeature();

                                                                                // attributes:
                                                                                TheAttribute = FeatureNode.Attributes["cellName"];
                                                                                if (TheAttribute != null)
                                                                                {
                                                                                    TheAlignmentScale.FtrPICell.CellName = TheAttribute.Value;
                                                                                } // if

                                                                                // If cellScale is absent or unparsable, the field
                                                                                // keeps AlignmentFeature's default of 1.0.
                                                                                TheAttribute = FeatureNode.Attributes["cellScale"];
                                                                                if (TheAttribute != null)
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        TheAlignmentScale.FtrPICell.CellScale = Convert.ToDouble(TheAttribute.Value);
                                                                                    } // try cellScale
                                                                                    catch { } // catch
                                                                                } // if cellScale

                                                                                // Level, color, style, weight and font attributes
                                                                                // sit on this same PI_Cell element beside cellName.
                                                                                // If FromXmlNode fails it returns null, which leaves
                                                                                // DrawSymbology null.
                                                                                TheAlignmentScale.FtrPICell.DrawSymbology = Symbology.FromXmlNode(FeatureNode);
                                                                            } // if PI_Cell
                                                                            else if (FeatureNode.Name == "PC_Cell")
                                                                            {
                                                                                TheAlignmentScale.FtrPCCell = new AlignmentFeature();

                                                                                // attributes:
                                                                                TheAttribute = FeatureNode.Attributes["cellName"];
                                                                                if (TheAttribute != null)
                                                                                {
                                                                                    TheAlignmentScale.FtrPCCell.CellName = TheAttribute.Value;
                                                                                } // if

                                                                                TheAttribute = FeatureNode.Attributes["cellScale"];
                                                                                if (TheAttribute != null)
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        TheAlignmentScale.FtrPCCell.CellScale = Convert.ToDouble(TheAttribute.Value);
                                                                                    } // try cellScale
                                                                                    catch { } // catch
                                                                                } // if cellScale

                                                                                // PC_Cell takes the same attribute set as PI_Cell:
                                                                                // cellName, cellScale and symbology.
                                                                                TheAlignmentScale.FtrPCCell.DrawSymbology = Symbology.FromXmlNode(FeatureNode);
                                                                            } // if PC_Cell
                                                                            else if (FeatureNode.Name == "Tangent_Line")
                                                                            {
                                                                                TheAlignmentScale.FtrTangLine = new AlignmentFeature();
                                                                                // Tangent_Line carries only symbology, so its cell,
                                                                                // text and length fields stay at their defaults.
                                                                                TheAlignmentScale.FtrTangLine.DrawSymbology = Symbology.FromXmlNode(FeatureNode);
                                                                            } // if Tangent_Line
                                                                            else if (FeatureNode.Name == "ControlPoint_Text")
                                                                            {
                                                                                // clOffset, textSize and lineSpace each default to
                                                                                // 0.0 when absent or unparsable.
                                                                                TheAlignmentScale.FtrCPText = new AlignmentFeature();
                                                                                // attributes:
                                                                                TheAttribute = FeatureNode.Attributes["clOffset"];
                                                                                if (TheAttribute != null)
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        TheAlignmentScale.FtrCPText.CLOffset = Convert.ToDouble(TheAttribute.Value);
                                                                                    } // try
                                                                                    catch { } // catch
                                                                                } // if clOffset

                                                                                // textSize is stored apart from the symbology's
                                                                                // textHeight, and both are read from this same
                                                                                // element.
                                                                                TheAttribute = FeatureNode.Attributes["textSize"];
                                                                                if (TheAttribute != null)
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        TheAlignmentScale.FtrCPText.TextSize = Convert.ToDouble(TheAttribute.Value);
                                                                                    } // try
                                                                                    catch { } // catch
                                                                                } // if textSize

                                                                                TheAttribute = FeatureNode.Attributes["lineSpace"];
                                                                                if (TheAttribute != null)
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        TheAlignmentScale.FtrCPText.LineSpace = Convert.ToDouble(TheAttribute.Value);
                                                                                    } // try
                                                                                    catch { } // catch
                                                                                } // if lineSpace

                                                                                TheAlignmentScale.FtrCPText.DrawSymbology = Symbology.FromXmlNode(FeatureNode);
                                                                            } // if ControlPoint_Text
                                                                            else if (FeatureNode.Name == "Extension_Line")
                                                                            {
                                                                                TheAlignmentScale.FtrExtLine = new AlignmentFeature();

                                                                                // attributes:
                                                                                TheAttribute = FeatureNode.Attributes["length"];
                                                                                if (TheAttribute != null)
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        // If the attribute is missing or cannot be parsed,
                                                                                        // Length stays at 0.0.
                                                                                        TheAlignmentScale.FtrExtLine.Length = Convert.ToDouble(TheAttribute.Value);
                                                                                    } // try
                                                                                    catch { } // catch
                                                                                } // if length

                                                                                // This is the same element the length came from, so
                                                                                // its symbology attributes sit beside length.
                                                                                TheAlignmentScale.FtrExtLine.DrawSymbology = Symbology.FromXmlNode(FeatureNode);
                                                                            } // if Extension_Line
                                                                        } // foreach FeatureNode in ChildNodes
                                                                    } // if Features
                                                                } // foreach (FeaturesNode in ChildNodes)
                                                                // The scale is offered only after all its features
                                                                // are read. A name already present in this type is
                                                                // ignored, which keeps the first.
                                                                TheAlignmentType.Scales.Add(TheAlignmentScale);
                                                            } // if valid scale
                                                        } // if Scale
                                                    } // foreach (ScaleNode in ChildNodes)
                                                } // if scales
                                            } // foreach (ScalesNode in ChildNodes)
                                            // The type is added after all its scales, under the
                                            // same first-name-wins rule.
                                            TheGpkTangentsData.AlignmentTypes.Add(TheAlignmentType);
                                        } // if valid name
                                    } // if AlignmentType
                                } // foreach (AlignmentTypeNode in ChildNodes)
                            } // if AlignmentTypes
                        } // foreach (SettingsNode in ParentNode.ChildNodes)
                    } // using
                } // try
                catch (Exception TheException)
                {
                    // Any exception from opening, reading, the version parse or the format check
                    // ends up here. The user is warned, and the partly filled object is discarded.
                    MessageBox.Show("Error reading data from XML file: " + TheException.Message,
                        "Import GPK Tangents Data", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    return null;
                } // catch
            } // if file exists
            // This return is reached on success, and also when the file did not exist, in which
            // case only constructor defaults are present.
            return TheGpkTangentsData;
        } // FromXMLFile
    } // class GpkTangentsData
} // TalroVan
