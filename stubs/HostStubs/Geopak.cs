/*
 * Plain stand-in for GEOPAK's geometry access classes, not the real product: a chain's points,
 * circular curves and spirals with the fields that the add-in reads, and a reader that gets a
 * chain by name from a plain-text job file of the stand-in's own. In that file a line
 * "CHAIN name" starts a chain and each further line is one of its elements, in order:
 *   POINT x y station
 *   CURVE beginStation pcX pcY ptX ptY centerX centerY radius delta
 *   SPIRAL type beginStation length r1X r1Y piX piY r2X r2Y azimuthBack azimuthAhead
 * Numbers are written with a dot; angles are in degrees, a curve's delta positive to the right;
 * a spiral's r1 is its start, r2 its end and pi the crossing of its end tangents; type 1 enters a
 * curve and type 2 leaves it. Blank lines and lines starting with # are skipped.
 */
namespace Bentley.Civil.Geopak.Services.Geometry.Local
{
    #region using...
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    #endregion

    public class GPKElementAccess
    {
    } // class GPKElementAccess

    public class GPKPointAccess : GPKElementAccess
    {
        public double xCoord;
        public double yCoord;
        public double zCoord;
        public double station;
        public double beginStation;
    } // class GPKPointAccess

    public class GPKCurveAccess : GPKElementAccess
    {
        public double beginStation;
        public double pcXCood;
        public double pcYCood;
        public double ptXCood;
        public double ptYCood;
        public double ccXCood;
        public double ccYCood;
        public double radius;
        public double deltang;
    } // class GPKCurveAccess

    public class GPKSpiralAccess : GPKElementAccess
    {
        public int type;
        public double beginStation;
        public double length;
        public double r1XCood;
        public double r1YCood;
        public double piXCood;
        public double piYCood;
        public double r2XCood;
        public double r2YCood;
        public double azb;
        public double azh;
    } // class GPKSpiralAccess

    public class GPKChainAccess
    {
        public List<GPKElementAccess> listOfElements = new List<GPKElementAccess>();

        /// <summary>
        /// Returns the chain of that name, matched without regard to case, or null when the job
        /// file holds none. A line that can't be read throws a FormatException naming it.
        /// </summary>
        public static GPKChainAccess FromJobFile(string JobFileName, string ChainName)
        {
            GPKChainAccess TheChain = null;
            string[] Lines = File.ReadAllLines(JobFileName);
            for (int I = 0; I < Lines.Length; I++)
            {
                string[] Words = Lines[I].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (Words.Length == 0 || Words[0].StartsWith("#"))
                {
                    continue;
                } // if blank or comment
                string Keyword = Words[0].ToUpperInvariant();
                if (Keyword == "CHAIN")
                {
                    if (TheChain != null)
                    {
                        break;
                    } // if the chain asked for has ended
                    if (Words.Length == 2 && string.Equals(Words[1], ChainName, StringComparison.OrdinalIgnoreCase))
                    {
                        TheChain = new GPKChainAccess();
                    } // if
                    continue;
                } // if CHAIN
                if (TheChain == null)
                {
                    continue;
                } // if another chain's element
                try
                {
                    TheChain.listOfElements.Add(ElementFromWords(Keyword, Words));
                } // try
                catch (Exception TheException)
                {
                    throw new FormatException(string.Format("{0}, line {1}: {2}", JobFileName, I + 1, TheException.Message));
                } // catch
            } // for I
            return TheChain;
        } // FromJobFile

        private static GPKElementAccess ElementFromWords(string Keyword, string[] Words)
        {
            int[] Counts = { 4, 10, 12 };
            int Kind = Array.IndexOf(new string[] { "POINT", "CURVE", "SPIRAL" }, Keyword);
            if (Kind < 0 || Words.Length != Counts[Kind])
            {
                throw new FormatException("expected POINT with 3 numbers, CURVE with 9 or SPIRAL with 11");
            } // if
            double[] N = new double[Words.Length - 1];
            for (int I = 1; I < Words.Length; I++)
            {
                N[I - 1] = double.Parse(Words[I], NumberStyles.Float, CultureInfo.InvariantCulture);
            } // for I
            if (Kind == 0)
            {
                // A point carries its chain station in both fields.
                GPKPointAccess ThePoint = new GPKPointAccess();
                ThePoint.xCoord = N[0];
                ThePoint.yCoord = N[1];
                ThePoint.station = N[2];
                ThePoint.beginStation = N[2];
                return ThePoint;
            } // if POINT
            if (Kind == 1)
            {
                GPKCurveAccess TheCurve = new GPKCurveAccess();
                TheCurve.beginStation = N[0];
                TheCurve.pcXCood = N[1];
                TheCurve.pcYCood = N[2];
                TheCurve.ptXCood = N[3];
                TheCurve.ptYCood = N[4];
                TheCurve.ccXCood = N[5];
                TheCurve.ccYCood = N[6];
                TheCurve.radius = N[7];
                TheCurve.deltang = N[8];
                return TheCurve;
            } // if CURVE
            GPKSpiralAccess TheSpiral = new GPKSpiralAccess();
            TheSpiral.type = (int)N[0];
            TheSpiral.beginStation = N[1];
            TheSpiral.length = N[2];
            TheSpiral.r1XCood = N[3];
            TheSpiral.r1YCood = N[4];
            TheSpiral.piXCood = N[5];
            TheSpiral.piYCood = N[6];
            TheSpiral.r2XCood = N[7];
            TheSpiral.r2YCood = N[8];
            TheSpiral.azb = N[9];
            TheSpiral.azh = N[10];
            return TheSpiral;
        } // ElementFromWords
    } // class GPKChainAccess
} // Bentley.Civil.Geopak.Services.Geometry.Local
