/*
 * Pairs an alignment type name with its own scale collection, which starts empty and is filled as
 * Scale elements are read.
 */
namespace TalroVan
{
    #region using...
    #endregion

    public class AlignmentType
    {
        public string Name;
        public AlignmentScales Scales;

        public AlignmentType(string TypeName)
        {
            this.Name = TypeName;
            this.Scales = new AlignmentScales();
        } // AlignmentType
    } // class AlignmentType
} // TalroVan
