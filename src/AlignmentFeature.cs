/*
 * Holds settings for one drawn feature. The loader fills only the fields its element type uses,
 * and the rest keep these defaults.
 */
namespace TalroVan
{
    #region using...
    #endregion

    public class AlignmentFeature
    {
        public string CellName = "";
        public double CellScale = 1.0;
        public double CLOffset = 0.0;
        public double TextSize = 0.0;
        public double LineSpace = 0.0;
        public double Length = 0.0;
        /// <summary>
        /// Each feature gets its own default Symbology, which the loader may replace with null if
        /// parsing fails.
        /// </summary>
        public Symbology DrawSymbology = new Symbology();
    } // class AlignmentFeature
} // TalroVan
