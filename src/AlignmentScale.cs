/*
 * Holds one named drawing scale and the five features drawn at it. Every feature starts as a
 * default instance, so a feature the settings file leaves out still has a cell scale of 1.0 and a
 * symbology that falls back to the active settings.
 */
namespace TalroVan
{
    #region using...
    #endregion

    public class AlignmentScale
    {
        public string Name;
        public AlignmentFeature FtrPICell;
        public AlignmentFeature FtrPCCell;
        public AlignmentFeature FtrTangLine;
        public AlignmentFeature FtrCPText;
        public AlignmentFeature FtrExtLine;

        public AlignmentScale(string ScaleName)
        {
            Name = ScaleName;
            FtrPICell = new AlignmentFeature();
            FtrPCCell = new AlignmentFeature();
            FtrTangLine = new AlignmentFeature();
            FtrCPText = new AlignmentFeature();
            FtrExtLine = new AlignmentFeature();
        } // AlignmentScale
    } // class AlignmentScale
} // TalroVan
