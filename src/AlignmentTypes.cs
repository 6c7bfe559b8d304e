/*
 * Stores AlignmentType objects in CollectionBase's untyped list with typed lookup by position or
 * name. Type names work as unique keys, in the same way as in the scale collection nested inside
 * each type.
 */
namespace TalroVan
{
    #region using...
    using System;
    using System.Collections.Generic;
    using System.Linq;
    #endregion

    public class AlignmentTypes : System.Collections.CollectionBase
    {
        public AlignmentType this[int Index]
        {
            get
            {
                // An index of Count or more yields null rather than an exception.
                if (Index < this.List.Count)
                {
                    return (AlignmentType)this.List[Index];
                } // if
                else
                    return null;
            }
        } // read only indexer for list

        public AlignmentType this[string TypeName]
        {
            get
            {
                // The comparison is exact and case-sensitive, and the first match wins. Null tells
                // the caller that no type has that name.
                for (int I = 0; I < this.List.Count; I++)
                {
                    if (((AlignmentType)this.List[I]).Name == TypeName)
                    {
                        return (AlignmentType)this.List[I];
                    } // if
                } // for I
                return null;
            }
        } // read only indexer for list

        public int Add(AlignmentType AlignmentTypeToAdd)
        {
            // A duplicate name leaves the list unchanged and returns the index of the earlier
            // type, so everything read under the later one is discarded.
            for (int I = 0; I < this.List.Count; I++)
            {
                if (((AlignmentType)this.List[I]).Name == AlignmentTypeToAdd.Name)
                {
                    return I;
                } // if
            } // for I
            return this.List.Add(AlignmentTypeToAdd);
        }
    } // class AlignmentTypes
} // TalroVan
