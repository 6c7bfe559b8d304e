/*
 * The rules of COGOCalculations: the control-point rows that a chain gives, with the add-in loaded
 * for its settings and host, and the bearing, angle-text and intersection helpers under them.
 */
namespace TalroVan.Tests
{
    #region using...
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Bentley.Civil.Geopak.Services.Geometry.Local;
    using Xunit;
    #endregion

    public class ChainTests
    {
        /// <summary>
        /// Joins each row's CPType with single spaces, so a whole chain's row order compares as one
        /// string, such as "PO PC CD PI PT PO".
        /// </summary>
        private static string Types(List<CPData> Rows)
        {
            return string.Join(" ", Rows.Select(R => R.CPType));
        } // Types

        /// <summary>
        /// Formats stations to two decimals with the invariant culture, so the expected strings
        /// hold whatever decimal separator the machine uses.
        /// </summary>
        private static string Stations(List<CPData> Rows)
        {
            return string.Join(" ", Rows.Select(R => R.Station.ToString("0.00", CultureInfo.InvariantCulture)));
        } // Stations

        [Fact]
        public void TangentChainTellsPIFromPOByPOTTol()
        {
            // The third point turns 2 seconds, under POTTol's 5; the fourth turns 36.87 degrees.
            List<CPData> Rows = TestHost.Rows("POINT 0 0 0", "POINT 0 100 100", "POINT 0.001 200 200", "POINT 60.001 280 300");
            Assert.Equal("PO PO PI PO", Types(Rows));
            Assert.Equal("0.00 100.00 200.00 300.00", Stations(Rows));
            // A missing tangent reads as -1: the first row has no back bearing and the last row
            // has no ahead bearing.
            Assert.Equal(-1, Rows[0].BearingBk);
            Assert.Equal(-1, Rows[3].BearingAh);
        } // TangentChainTellsPIFromPOByPOTTol

        [Fact]
        public void SimpleCurveGivesPCCDPIPTAtTheTangentsCrossing()
        {
            // A right quarter turn of radius 100 from (0,100) about (100,100): its tangents cross at (0,200).
            List<CPData> Rows = TestHost.Rows("POINT 0 0 0", "CURVE 100 0 100 100 200 100 100 100 90", "POINT 300 200 457.079633");
            Assert.Equal("PO PC CD PI PT PO", Types(Rows));
            // The PT's 257.08 is the PC's 100 plus a quarter-turn arc of radius 100, π/2 × 100 =
            // 157.08. The last point is given at 457.079633, 200 beyond the PT, and shows as
            // 457.08.
            Assert.Equal("0.00 100.00 200.00 200.00 257.08 457.08", Stations(Rows));
            Assert.Equal(0, Rows[3].GPKPoint.xCoord, 6);
            Assert.Equal(200, Rows[3].GPKPoint.yCoord, 6);
            // A right turn gives SweepDir 1; the sample group's left turn of 40 degrees gives -1
            // below.
            Assert.Equal(1, Rows[3].SweepDir);
        } // SimpleCurveGivesPCCDPIPTAtTheTangentsCrossing

        [Fact]
        public void SpiralGroupAndEquationAtPointInSampleChain()
        {
            List<CPData> Rows = TestHost.SampleRows("MAIN");
            Assert.Equal("PO PO PI PC CD PI PT EQ PO TS SD SC PC CD PI PI PT CS SD ST PO", Types(Rows));
            // The EQ row, at index 7, holds two stations: its back station 2027.82 and its ahead
            // station 2100, from which later rows count.
            Assert.Equal(2027.82, Rows[7].StationBk, 2);
            Assert.Equal(2100, Rows[7].StationAh, 2);
            // With 150-long spirals, the SC is the TS's 2500 + 150 = 2650, and the ST is the CS's
            // 2918.88 + 150 = 3068.88. The 268.88 between SC and CS is the curve length Lc.
            Assert.Equal("2500.00 2650.00 2918.88 3068.88", Stations(new List<CPData> { Rows[9], Rows[11], Rows[17], Rows[19] }));
            // The overall PI: 293.91 from the TS at 33 degrees, where the tangents of both spirals meet.
            CPData GroupPI = Rows[15];
            Assert.Equal(1645.692359, GroupPI.GPKPoint.xCoord, 5);
            Assert.Equal(3545.102578, GroupPI.GPKPoint.yCoord, 5);
            Assert.Equal(2793.91, GroupPI.Station, 2);
            // Assert.Same checks that the group PI holds the very spiral and curve objects of the
            // TS, ST and SC rows, not equal copies of them.
            Assert.Same(Rows[9].SpiralBk, GroupPI.SpiralBk);
            Assert.Same(Rows[19].SpiralBk, GroupPI.SpiralAh);
            Assert.Same(Rows[12].Curve, GroupPI.Curve);
            Assert.Equal(-1, GroupPI.SweepDir);
        } // SpiralGroupAndEquationAtPointInSampleChain

        [Fact]
        public void EquationAtCurveFollowsItsPC()
        {
            List<CPData> Rows = TestHost.Rows("POINT 0 0 0", "CURVE 150 0 100 100 200 100 100 100 90");
            // The EQ row comes after the PC and before the CD. Its back station 100 is the PC's
            // station, and its ahead station is 150.
            Assert.Equal("PO PC EQ CD PI PT", Types(Rows));
            Assert.Equal(100, Rows[2].StationBk, 6);
            Assert.Equal(150, Rows[2].StationAh, 6);
        } // EquationAtCurveFollowsItsPC

        [Fact]
        public void DeltaStringTurnsTheShortWayAcrossNorth()
        {
            // 350 to 10 is taken as 20 degrees right across north, not 340 degrees left.
            Assert.Equal("20^00'00.00\" Rt.", COGOCalculations.DeltaStringFromTwoBearings(350, 10, true));
            Assert.Equal("20^00'00.00\" Lt.", COGOCalculations.DeltaStringFromTwoBearings(10, 350, true));
            Assert.Equal("30^00'00.00\" Lt.", COGOCalculations.DeltaStringFromTwoBearings(90, 60, true));
            // With false as the last argument, the text has no Rt./Lt. side.
            Assert.Equal("30^00'00.00\"", COGOCalculations.DeltaStringFromTwoBearings(60, 90, false));
            // Equal bearings give an empty string rather than a zero angle.
            Assert.Equal("", COGOCalculations.DeltaStringFromTwoBearings(45, 45, true));
        } // DeltaStringTurnsTheShortWayAcrossNorth

        [Fact]
        public void DegreesToDMSCarriesSixtySecondsAndSixtyMinutes()
        {
            // 1.4999999999 degrees is 1°29'59.99999964", which would round to 60.00 seconds. The
            // seconds carry into the minutes, giving 1°30'. For 1.9999999999 the carry passes on
            // through the minutes into the degrees, giving 2°.
            Assert.Equal("1^30'00.00\"", COGOCalculations.ConvertDegreesToDMS(1.4999999999));
            Assert.Equal("2^00'00.00\"", COGOCalculations.ConvertDegreesToDMS(1.9999999999));
            // Zero degrees gives an empty string.
            Assert.Equal("", COGOCalculations.ConvertDegreesToDMS(0));
        } // DegreesToDMSCarriesSixtySecondsAndSixtyMinutes

        [Fact]
        public void DegreesToBearingNamesQuadrantsAndDueDirections()
        {
            // The quadrant angle is folded toward the nearer north or south: 135.5 gives 180 −
            // 135.5 = S 44°30' E, 200 gives 200 − 180 = S 20° W, and 300 gives 360 − 300 = N 60°
            // W. This form leaves minutes and seconds unpadded, unlike the DMS text.
            Assert.Equal("N 45^ 30' 0.00\" E", COGOCalculations.ConvertDegreesToBearing(45.5));
            Assert.Equal("S 44^ 30' 0.00\" E", COGOCalculations.ConvertDegreesToBearing(135.5));
            Assert.Equal("S 20^ 0' 0.00\" W", COGOCalculations.ConvertDegreesToBearing(200));
            Assert.Equal("N 60^ 0' 0.00\" W", COGOCalculations.ConvertDegreesToBearing(300));
            // An input of -90 gives DUE WEST, so negative degrees are accepted.
            Assert.Equal("DUE NORTH DUE EAST DUE SOUTH DUE WEST", string.Join(" ",
                new double[] { 0, 90, 180, -90 }.Select(COGOCalculations.ConvertDegreesToBearing)));
        } // DegreesToBearingNamesQuadrantsAndDueDirections

        [Fact]
        public void BearingOfTwoPointsCoversQuadrantsAndFoldsAddedDegrees()
        {
            GPKPointAccess Origin = COGOCalculations.PointFromXYZ(0, 0, 0);
            // Each row holds dx, dy, the degrees added, and the expected bearing. Bearings are
            // clockwise from +y: (1,-1) gives 135. 315 + 90 = 405 folds to 45, and 0 − 10 folds to
            // 350.
            double[,] Cases = { { 1, 1, 0, 45 }, { 1, -1, 0, 135 }, { -1, -1, 0, 225 }, { -1, 1, 0, 315 },
                { 0, -1, 0, 180 }, { -1, 0, 0, 270 }, { 1, 0, 0, 90 }, { -1, 1, 90, 45 }, { 0, 1, -10, 350 } };
            for (int I = 0; I < Cases.GetLength(0); I++)
            {
                Assert.Equal(Cases[I, 3], COGOCalculations.BearingOfTwoPointsInDegrees(Origin,
                    COGOCalculations.PointFromXYZ(Cases[I, 0], Cases[I, 1], 0), Cases[I, 2]), 9);
            } // for I
        } // BearingOfTwoPointsCoversQuadrantsAndFoldsAddedDegrees

        [Fact]
        public void IntersectFindsTheCrossingAndRefusesParallels()
        {
            // Crossing starts at (-7,-7), so the check at (0,50) shows that the call overwrote it.
            GPKPointAccess Crossing = COGOCalculations.PointFromXYZ(-7, -7, 0);
            // A line going north (bearing 0) from the origin and a line going west (bearing 270)
            // from (50,50) cross at (0,50).
            Assert.True(COGOCalculations.Intersect(COGOCalculations.PointFromXYZ(0, 0, 0), 0,
                COGOCalculations.PointFromXYZ(50, 50, 0), 270, ref Crossing));
            Assert.Equal(0, Crossing.xCoord, 9);
            Assert.Equal(50, Crossing.yCoord, 9);
            // Two parallel 45-degree lines give false, and xCoord still reads 0, the value from
            // the first call.
            Assert.False(COGOCalculations.Intersect(COGOCalculations.PointFromXYZ(0, 0, 0), 45,
                COGOCalculations.PointFromXYZ(10, 0, 0), 45, ref Crossing));
            Assert.Equal(0, Crossing.xCoord, 9);
        } // IntersectFindsTheCrossingAndRefusesParallels
    } // class ChainTests
} // TalroVan.Tests
