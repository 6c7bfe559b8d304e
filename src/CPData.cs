/*
 * Builds the text rows of a drawing label for one alignment control point. A CPData is created
 * with its point type, coordinates and back and ahead bearings. Its stations, curve and spirals
 * start at zero or null until they are set. LabelData then picks one of three layouts by CPType: a
 * station equation with BK and AH stations; a PI or PO block listing deflection, tangent, curve,
 * spiral and external values and ending with the key stations; or a single station row for any
 * other point. It returns the rows as a list of strings in the order they were added.
 */
using System;
using System.Collections.Generic;
using Bentley.Interop.MicroStationDGN;
using Bentley.Civil.Geopak.Services.Geometry.Local;

namespace TalroVan
{
    #region CPData

    /// <summary>
    /// Holds one control point and the geometry attached to it; LabelData checks which of the curve
    /// and spiral fields are non-null to decide which rows to write.
    /// </summary>
    public class CPData
    {
        /// <summary>
        /// Own copy of the point's coordinates, used as the PI end when measuring tangent and
        /// external distances.
        /// </summary>
        public GPKPointAccess GPKPoint;
        /// <summary>
        /// Selects the label layout in LabelData: EQ, PI and PO each get their own block, and every
        /// other value gets a one-line station label.
        /// </summary>
        public CPType CPType;

        public double DistAlong;
        /// <summary>
        /// The constructor zeroes these. LabelData reads Station for a PI, StationBk for a PO,
        /// StationAh for all single-point types, and both StationBk and StationAh for an equation.
        /// </summary>
        public double Station;
        public double StationBk;
        public double StationAh;
        /// <summary>
        /// The difference between these two bearings becomes the deflection string in PI and
        /// equation labels. An ahead bearing of -1 keeps an equation label from printing its
        /// deflection row.
        /// </summary>
        public double BearingBk;
        public double BearingAh;

        public int SweepDir;
        /// <summary>
        /// Optional back spiral, circular curve and ahead spiral, where null means absent. Which of
        /// them are present decides the tangent, curve, spiral and station rows that a PI or PO
        /// label gets.
        /// </summary>
        public GPKSpiralAccess SpiralBk;
        public GPKCurveAccess Curve;
        public GPKSpiralAccess SpiralAh;


        public CPData(CPType NewType, GPKPointAccess NewGPKPoint, double NewBackBearing, double NewAheadBearing)
        {
            // These are the GPK 2-D Points
            this.GPKPoint = new GPKPointAccess();
            // Copies the coordinates one at a time, so this node keeps its own point object rather
            // than holding the one passed in.
            this.GPKPoint.xCoord = NewGPKPoint.xCoord;
            this.GPKPoint.yCoord = NewGPKPoint.yCoord;
            this.GPKPoint.zCoord = NewGPKPoint.zCoord;

            // This is its key type (PI, PC, EQ, etc.)
            this.CPType = NewType;

            // This is our current bk direction 
            this.BearingBk = NewBackBearing;
            // This is our current ah direction 
            this.BearingAh = NewAheadBearing;

            this.SweepDir = -1;

            this.DistAlong = 0.0;
            this.Station = 0.0;
            this.StationBk = 0.0;
            this.StationAh = 0.0;
            // With all three null, LabelData treats the point as a plain tangent point and writes
            // no tangent, curve or spiral rows.
            this.SpiralBk = null;
            this.Curve = null;
            this.SpiralAh = null;
        }
        // Match the CPType to build the data to print for this CP node
        public List<String> LabelData(CPType AdjPointType)
        {
            // Each Add appends one label row, so the order of the Add calls is the order the rows
            // appear in the label.
            List<string> LLabelOut = new List<string>();
            double dubTS = 0.0; // For calculating spiral T values
            // This must keep the arc length computed in the curve block, because the P.T. station
            // row near the end adds it to the curve's begin station.
            double dubCArc = 0.0;
            String strOut = "";
            String strPts = ""; // for EQUATION points, is it BK or AH type
            String strDelta;
            GPKPointAccess GPKATemp, GPKBTemp, GPKCTemp;

            if (CPType == CPType.EQ)
            {
                // The adjacent point type names both sides of the equation. A type that is not
                // listed leaves the name empty, and the rows then read just "STA.".
                if (AdjPointType == CPType.PI) strPts = "P.I.";
                else if (AdjPointType == CPType.PO) strPts = "P.O.T.";
                else if (AdjPointType == CPType.TS) strPts = "T.S.";
                else if (AdjPointType == CPType.SC) strPts = "S.C.";
                else if (AdjPointType == CPType.CS) strPts = "C.S.";
                else if (AdjPointType == CPType.ST) strPts = "S.T.";
                else if (AdjPointType == CPType.PC) strPts = "P.C.";
                else if (AdjPointType == CPType.PT) strPts = "P.T.";

                // In the format #0+00.00 the + is a literal placed two digits left of the decimal
                // point, so a station of 1234.5 prints as 12+34.50 and 50 prints as 0+50.00.
                strOut = "EQUA: " + strPts + " STA. " + StationBk.ToString("#0+00.00") + " BK. =";
                LLabelOut.Add(strOut);
                strOut = "     " + strPts + " STA. " + StationAh.ToString("#0+00.00") + " AH.";
                LLabelOut.Add(strOut);
                // The deflection row is shown only when the equation sits on a PI or PO and an
                // ahead bearing is set, meaning it is not -1.
                if ((AdjPointType == CPType.PI || AdjPointType == CPType.PO) && BearingAh != -1)
                {
                    strDelta = COGOCalculations.DeltaStringFromTwoBearings(BearingBk, BearingAh, true);
                    strOut = "     > = " + strDelta;
                    LLabelOut.Add(strOut);
                }
            }
            else if ((CPType == CPType.PI) || (CPType == CPType.PO))
            {
                // A PI is labelled from Station and a PO from StationBk.
                if (CPType == CPType.PI)
                {
                    strOut = "P.I. STA. " + Station.ToString("#0+00.00");
                    LLabelOut.Add(strOut);
                }
                else // PO
                {
                    strOut = "P.O.T. STA. " + StationBk.ToString("#0+00.00");
                    LLabelOut.Add(strOut);
                }

                if (CPType == CPType.PI)
                {
                    strDelta = COGOCalculations.DeltaStringFromTwoBearings(BearingBk, BearingAh, true);
                    // An empty deflection string adds no row. When a curve exists, the row is
                    // indented to line up with the curve rows below it.
                    if (strDelta != "")
                    {
                        if (Curve != null)
                        {
                            strOut = "  > = " + strDelta;
                        }
                        else
                        {
                            strOut = "> = " + strDelta;
                        }
                        LLabelOut.Add(strOut);
                    }
                }

                dubTS = 0.0;

                // The tangent distance is measured to the PI from the spiral's r1 point when
                // spirals exist, or from the curve's PC when there are no spirals. With neither a
                // spiral nor a curve, no T row is written.
                if (SpiralBk != null)
                {
                    // Unequal back and ahead spiral lengths mean an unsymmetrical layout, so T(in)
                    // is measured from the back spiral's r1 point and T(out) from the ahead
                    // spiral's r2 point. Equal lengths, or no ahead spiral, give a single T row.
                    if (SpiralAh != null && (Math.Abs(SpiralAh.length) != Math.Abs(SpiralBk.length)))
                    {
                        GPKBTemp = COGOCalculations.PointFromXYZ(SpiralBk.r1XCood, SpiralBk.r1YCood, 0.0);
                        dubTS = COGOCalculations.DistanceBetweenTwoPoints(GPKBTemp, GPKPoint);
                        strOut = "  T(in) = " + dubTS.ToString("#0.00");
                        LLabelOut.Add(strOut);

                        GPKCTemp = COGOCalculations.PointFromXYZ(SpiralAh.r2XCood, SpiralAh.r2YCood, 0.0);
                        dubTS = COGOCalculations.DistanceBetweenTwoPoints(GPKCTemp, GPKPoint);
                        strOut = "  T(out) = " + dubTS.ToString("#0.00");
                        LLabelOut.Add(strOut);
                    }
                    else
                    {
                        // r1 point is the spiral tangent
                        GPKBTemp = COGOCalculations.PointFromXYZ(SpiralBk.r1XCood, SpiralBk.r1YCood, 0.0);
                        dubTS = COGOCalculations.DistanceBetweenTwoPoints(GPKBTemp, GPKPoint);
                        strOut = "  T = " + dubTS.ToString("#0.00");
                        LLabelOut.Add(strOut);
                    }
                }
                else if (Curve != null)
                {
                    // Spiral bk is null, simple circular curve
                    GPKATemp = COGOCalculations.PointFromXYZ(Curve.pcXCood, Curve.pcYCood, 0.0);
                    dubTS = COGOCalculations.DistanceBetweenTwoPoints(GPKATemp, GPKPoint);
                    strOut = "  T = " + dubTS.ToString("#0.00");
                    LLabelOut.Add(strOut);
                }

                if (Curve != null)
                {
                    if (SpiralBk != null)
                    {
                        // With spirals, the rows give the circular part's central angle, then R,
                        // then the arc length Lc. Without spirals, they give L before R.
                        strOut = "  >c= " + COGOCalculations.ConvertDegreesToDMS(Math.Abs(Curve.deltang));
                        LLabelOut.Add(strOut);
                        strOut = "  R = " + Curve.radius.ToString("#0.00");
                        LLabelOut.Add(strOut);
                        // The arc length is R times the deflection in radians, with any sign
                        // dropped: R = 500 and deltang = 30 give 500 × 30 × π / 180 = 261.80.
                        dubCArc = Math.Abs(Curve.radius * Curve.deltang * Math.PI / 180);
                        strOut = "  Lc= " + dubCArc.ToString("#0.00");
                        LLabelOut.Add(strOut);
                    }
                    else
                    {
                        dubCArc = Math.Abs(Curve.radius * Curve.deltang * Math.PI / 180);
                        strOut = "  L = " + dubCArc.ToString("#0.00");
                        LLabelOut.Add(strOut);
                        strOut = "  R = " + Curve.radius.ToString("#0.00");
                        LLabelOut.Add(strOut);
                    }

                }

                if (SpiralBk != null)
                {
                    if (SpiralAh != null && (Math.Abs(SpiralAh.length) != Math.Abs(SpiralBk.length)))
                    {
                        // Each spiral gets its angle, its length Ls, and two distances taken among
                        // its r1, pi and r2 points. For the back spiral, Lt is r1 to pi and St is
                        // pi to r2; for the ahead spiral, Lt is pi to r2 and St is r1 to pi.
                        strDelta = COGOCalculations.DeltaStringFromTwoBearings(SpiralBk.azb, SpiralBk.azh, false);
                        if (strDelta != "")
                        {
                            strOut = "  >s(in)= " + strDelta;
                            LLabelOut.Add(strOut);
                        }
                        strOut = "  Ls(in)= " + (Math.Abs(SpiralBk.length)).ToString("#0.00");
                        LLabelOut.Add(strOut);

                        GPKATemp = COGOCalculations.PointFromXYZ(SpiralBk.r1XCood, SpiralBk.r1YCood, 0.0);
                        GPKBTemp = COGOCalculations.PointFromXYZ(SpiralBk.piXCood, SpiralBk.piYCood, 0.0);
                        GPKCTemp = COGOCalculations.PointFromXYZ(SpiralBk.r2XCood, SpiralBk.r2YCood, 0.0);
                        // spiral length from PI to spiral spot on circular
                        dubTS = COGOCalculations.DistanceBetweenTwoPoints(GPKATemp, GPKBTemp);
                        strOut = "  Lt(in)= " + dubTS.ToString("#0.00");
                        LLabelOut.Add(strOut);
                        // distance from PI to point on circular
                        dubTS = COGOCalculations.DistanceBetweenTwoPoints(GPKBTemp, GPKCTemp);
                        strOut = "  St(in)= " + dubTS.ToString("#0.00");
                        LLabelOut.Add(strOut);

                        strDelta = COGOCalculations.DeltaStringFromTwoBearings(SpiralAh.azb, SpiralAh.azh, false);
                        if (strDelta != "")
                        {
                            strOut = "  >s(out)= " + strDelta;
                            LLabelOut.Add(strOut);
                        }
                        strOut = "  Ls(out)= " + (Math.Abs(SpiralAh.length)).ToString("#0.00");
                        LLabelOut.Add(strOut);

                        GPKATemp = COGOCalculations.PointFromXYZ(SpiralAh.r1XCood, SpiralAh.r1YCood, 0.0);
                        GPKBTemp = COGOCalculations.PointFromXYZ(SpiralAh.piXCood, SpiralAh.piYCood, 0.0);
                        GPKCTemp = COGOCalculations.PointFromXYZ(SpiralAh.r2XCood, SpiralAh.r2YCood, 0.0);
                        // spiral length from PI to spiral spot on circular
                        dubTS = COGOCalculations.DistanceBetweenTwoPoints(GPKBTemp, GPKCTemp);
                        strOut = "  Lt(out)= " + dubTS.ToString("#0.00");
                        LLabelOut.Add(strOut);
                        // distance from PI to point on circular
                        dubTS = COGOCalculations.DistanceBetweenTwoPoints(GPKATemp, GPKBTemp);
                        strOut = "  St(out)= " + dubTS.ToString("#0.00");
                        LLabelOut.Add(strOut);
                    }
                    else
                    {
                        // a spiral bk exists, no second spiral, maybe it's a SCS
                        if (Math.Abs(SpiralBk.length) > 0.01)
                        {
                            strDelta = COGOCalculations.DeltaStringFromTwoBearings(SpiralBk.azb, SpiralBk.azh, false);
                            if (strDelta != "")
                            {
                                strOut = "  >s= " + strDelta;
                                LLabelOut.Add(strOut);
                            }
                            strOut = "  Ls= " + (Math.Abs(SpiralBk.length)).ToString("#0.00");
                            LLabelOut.Add(strOut);

                            GPKATemp = COGOCalculations.PointFromXYZ(SpiralBk.r1XCood, SpiralBk.r1YCood, 0.0);
                            GPKBTemp = COGOCalculations.PointFromXYZ(SpiralBk.piXCood, SpiralBk.piYCood, 0.0);
                            GPKCTemp = COGOCalculations.PointFromXYZ(SpiralBk.r2XCood, SpiralBk.r2YCood, 0.0);
                            // spiral length from PI to spiral spot on circular
                            dubTS = COGOCalculations.DistanceBetweenTwoPoints(GPKATemp, GPKBTemp);
                            strOut = "  Lt= " + dubTS.ToString("#0.00");
                            LLabelOut.Add(strOut);
                            // distance from PI to point on circular
                            dubTS = COGOCalculations.DistanceBetweenTwoPoints(GPKBTemp, GPKCTemp);
                            strOut = "  St= " + dubTS.ToString("#0.00");
                            LLabelOut.Add(strOut);
                        }
                        else
                        {
                            // a spiral ah exists, no second spiral, maybe it's a SCS or a two point curve
                            if (SpiralAh != null && Math.Abs(SpiralAh.length) > 0.01)
                            {
                                strDelta = COGOCalculations.DeltaStringFromTwoBearings(SpiralAh.azb, SpiralAh.azh, false);
                                if (strDelta != "")
                                {
                                    strOut = "  >s= " + strDelta;
                                    LLabelOut.Add(strOut);
                                }
                                strOut = "  Ls= " + (Math.Abs(SpiralAh.length)).ToString("#0.00");
                                LLabelOut.Add(strOut);

                                GPKATemp = COGOCalculations.PointFromXYZ(SpiralAh.r1XCood, SpiralAh.r1YCood, 0.0);
                                GPKBTemp = COGOCalculations.PointFromXYZ(SpiralAh.piXCood, SpiralAh.piYCood, 0.0);
                                GPKCTemp = COGOCalculations.PointFromXYZ(SpiralAh.r2XCood, SpiralAh.r2YCood, 0.0);
                                // spiral length from PI to spiral spot on circular
                                dubTS = COGOCalculations.DistanceBetweenTwoPoints(GPKBTemp, GPKCTemp);
                                strOut = "  Lt= " + dubTS.ToString("#0.00");
                                LLabelOut.Add(strOut);
                                // distance from PI to point on circular
                                dubTS = COGOCalculations.DistanceBetweenTwoPoints(GPKATemp, GPKBTemp);
                                strOut = "  St= " + dubTS.ToString("#0.00");
                                LLabelOut.Add(strOut);
                            }
                        }
                    }
                }

                // E is the distance from the curve centre to the PI minus the radius, for example
                // 520.40 − 500 = 20.40. It is written only when both a curve and a back spiral
                // exist.
                if (Curve != null && SpiralBk != null ) // E only applies if a spiral exists
                {
                    GPKATemp = COGOCalculations.PointFromXYZ(Curve.ccXCood, Curve.ccYCood, 0.0);
                    dubTS = COGOCalculations.DistanceBetweenTwoPoints(GPKATemp, GPKPoint);
                    dubTS -= Curve.radius;
                    strOut = "  E = " + dubTS.ToString("#0.00");
                    LLabelOut.Add(strOut);
                }

                // The key stations close the label. T.S. and S.C. come from the back spiral's and
                // the curve's begin stations, with no S.C. when spirals meet without a curve, or
                // P.C. comes from the curve alone when there is no back spiral.
                if (SpiralBk != null)
                {
                    strOut = "T.S. STA. " + SpiralBk.beginStation.ToString("#0+00.00");
                    LLabelOut.Add(strOut);
                    if (Curve != null)
                    {
                        strOut = "S.C. STA. " + Curve.beginStation.ToString("#0+00.00");
                        LLabelOut.Add(strOut);
                    }
                }
                else if (Curve != null)
                {
                    strOut = "P.C. STA. " + Curve.beginStation.ToString("#0+00.00");
                    LLabelOut.Add(strOut);
                }

                if (SpiralAh != null)
                {
                    strOut = "C.S. STA. " + SpiralAh.beginStation.ToString("#0+00.00");
                    LLabelOut.Add(strOut);
                    // S.T. is the ahead spiral's begin station plus its length: a C.S. at 1200
                    // with a length of 150 gives S.T. STA. 13+50.00.
                    strOut = "S.T. STA. " + (SpiralAh.beginStation + Math.Abs(SpiralAh.length)).ToString("#0+00.00");
                    LLabelOut.Add(strOut);
                }
                else if (Curve != null)
                {
                    // P.T. adds the arc length from the curve block to the curve's begin station,
                    // so the curve block must run before this line.
                    strOut = "P.T. STA. " + (Curve.beginStation + dubCArc).ToString("#0+00.00");
                    LLabelOut.Add(strOut);
                }

            }
            else
            {
                // Every other point type gets one row made of a prefix and StationAh. A type that
                // is not listed gets the station alone.
                if (CPType == CPType.PC)
                {
                    strOut = "P.C. STA. ";
                }
                else if (CPType == CPType.PT)
                {
                    strOut = "P.T. STA. ";
                }
                else if (CPType == CPType.TS)
                {
                    strOut = "T.S. STA. ";
                }
                else if (CPType == CPType.SC)
                {
                    strOut = "S.C. STA. ";
                }
                else if (CPType == CPType.CS)
                {
                    strOut = "C.S. STA. ";
                }
                else if (CPType == CPType.ST)
                {
                    strOut = "S.T. STA. ";
                }
                strOut += StationAh.ToString("#0+00.00");
                LLabelOut.Add(strOut);
            }
            return LLabelOut;
        }
    }
    #endregion
}
