/*
 * Eleven named codes with fixed integer values from 0 through 10, kept explicit so reordering
 * leaves each value unchanged.
 */
namespace TalroVan
{
    #region using...
    using System;
    #endregion

    public enum CPType
    {
        PI = 0,
        PO = 1,
        CD = 2,
        PT = 3,
        PC = 4,
        SD = 5,
        TS = 6,
        SC = 7,
        CS = 8,
        ST = 9,
        EQ = 10
    } // Enum CPType
} // TalroVan
