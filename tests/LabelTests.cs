/*
 * The layouts of CPData.LabelData: an equation, a PI with a simple curve, with equal and with
 * unequal spirals, and a single-station row, on rows of the sample chain where it has them.
 */
namespace TalroVan.Tests
{
    #region using...
    using System.Collections.Generic;
    using Xunit;
    #endregion

    public class LabelTests
    {
        [Fact]
        public void EquationShowsItsDeflectionOnlyBesideAPIOrPO()
        {
            // An EQ row at the origin; the 45 shows up as a deflection of 45° Rt. in the PI label.
            CPData Equation = new CPData(CPType.EQ, COGOCalculations.PointFromXYZ(0, 0, 0), 0, 45);
            Equation.StationBk = 1234.5;
            Equation.StationAh = 1300;
            // Stations print as hundreds, then "+", then the rest to two decimals: 1234.5 gives
            // 12+34.50.
            Assert.Equal(new[] { "EQUA: P.I. STA. 12+34.50 BK. =", "     P.I. STA. 13+00.00 AH.", "     > = 45^00'00.00\" Rt." },
                Equation.LabelData(CPType.PI));
            // Beside a PC, the equation has no deflection line.
            Assert.Equal(new[] { "EQUA: P.C. STA. 12+34.50 BK. =", "     P.C. STA. 13+00.00 AH." }, Equation.LabelData(CPType.PC));
            Equation.BearingAh = -1;
            // With BearingAh at -1 there is no deflection, so even beside a PO only the two
            // station lines remain.
            Assert.Equal(2, Equation.LabelData(CPType.PO).Count);
        } // EquationShowsItsDeflectionOnlyBesideAPIOrPO

        [Fact]
        public void SimpleCurvePIGivesTangentLengthRadiusAndStations()
        {
            // For R = 500 and Δ = 30°, T = 500·tan 15° = 133.97 and L = 500·π/6 = 261.80. The PT
            // is 1466.03 + 261.80 = 1727.82.
            Assert.Equal(new[] { "P.I. STA. 16+00.00", "  > = 30^00'00.00\" Rt.", "  T = 133.97", "  L = 261.80", "  R = 500.00",
                "P.C. STA. 14+66.03", "P.T. STA. 17+27.82" }, TestHost.SampleRows("MAIN")[5].LabelData(CPType.PI));
        } // SimpleCurvePIGivesTangentLengthRadiusAndStations

        [Fact]
        public void SpiralPIGivesCurveAndSpiralValuesAndFourStations()
        {
            List<CPData> Rows = TestHost.SampleRows("MAIN");
            // The PI station 2793.91 is the TS's 2500 plus T = 293.91.
            Assert.Equal(new[] { "P.I. STA. 27+93.91", "  > = 40^00'00.00\" Lt.", "  T = 293.91", "  >c= 25^40'33.80\"",
                "  R = 600.00", "  Lc= 268.88", "  >s= 7^09'43.10\"", "  Ls= 150.00", "  Lt= 100.08", "  St= 50.07", "  E = 40.17",
                "T.S. STA. 25+00.00", "S.C. STA. 26+50.00", "C.S. STA. 29+18.88", "S.T. STA. 30+68.88" }, Rows[15].LabelData(CPType.PI));
            // A TS row by itself gives only its one station line.
            Assert.Equal(new[] { "T.S. STA. 25+00.00" }, Rows[9].LabelData(CPType.TS));
        } // SpiralPIGivesCurveAndSpiralValuesAndFourStations

        [Fact]
        public void UnequalSpiralsGiveEachItsOwnValues()
        {
            CPData GroupPI = TestHost.SampleRows("MAIN")[15];
            // SpiralAh is the ST row's spiral object itself, so this edit reaches the label. Once
            // the spirals differ, each value gets an (in) or (out) line. The ST moves to the CS's
            // 2918.88 + 120 = 3038.88.
            GroupPI.SpiralAh.length = 120;
            Assert.Equal(new[] { "P.I. STA. 27+93.91", "  > = 40^00'00.00\" Lt.", "  T(in) = 293.91", "  T(out) = 293.91",
                "  >c= 25^40'33.80\"", "  R = 600.00", "  Lc= 268.88", "  >s(in)= 7^09'43.10\"", "  Ls(in)= 150.00",
                "  Lt(in)= 100.08", "  St(in)= 50.07", "  >s(out)= 7^09'43.10\"", "  Ls(out)= 120.00", "  Lt(out)= 100.08",
                "  St(out)= 50.07", "  E = 40.17", "T.S. STA. 25+00.00", "S.C. STA. 26+50.00", "C.S. STA. 29+18.88",
                "S.T. STA. 30+38.88" }, GroupPI.LabelData(CPType.PI));
        } // UnequalSpiralsGiveEachItsOwnValues
    } // class LabelTests
} // TalroVan.Tests
