/*
 * Stores AlignmentScale objects in CollectionBase's untyped list and gives typed lookup by
 * position or by name. Names act as unique keys, because Add never stores a second scale under a
 * name already present.
 */
namespace TalroVan
{
    #region using...
    using System;
    using System.Collections.Generic;
    using System.Linq;
    #endregion

    public class AlignmentScales : System.Collections.CollectionBase
    {
        public AlignmentScale this[int Index]
        {
            get
            {
                // An index at or past Count returns null instead of throwing, so callers test the
                // result for null.
                if (Index < this.List.Count)
                {
                    return (AlignmentScale)this.List[Index];
                } // if
                else
                    return null;
            }
        } // read only indexer for list

        public AlignmentScale this[string ScaleName]
        {
            get
            {
                // This is a linear, case-sensitive search. The first scale whose Name equals
                // ScaleName is returned, and null means there was no match.
                for (int I = 0; I < this.List.Count; I++)
                {
                    if (((AlignmentScale)this.List[I]).Name == ScaleName)
                    {
                        return (AlignmentScale)this.List[I];
                    } // if
                } // for I
                return null;
            }
        } // read only indexer for list

        public int Add(AlignmentScale ScaleToAdd)
        {
            // A scale whose name is already present is not stored. The existing index is returned,
            // so the first scale read under a name is the one kept.
            for (int I = 0; I < this.List.Count; I++)
            {
                if (((AlignmentScale)this.List[I]).Name == ScaleToAdd.Name)
                {
                    return I;
                } // if
            } // for I
            return this.List.Add(ScaleToAdd);
        }
    } // class AlignmentScales
} // TalroVan
