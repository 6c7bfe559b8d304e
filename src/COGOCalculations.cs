/*
 * Builds a list of control-point rows (CPData) from a GEOPAK chain by walking its points, circular
 * curves and spirals in order, and supplies the bearing, distance, intersection and
 * degrees-minutes-seconds helpers that walk relies on. ControlPointListFromChain keeps running
 * state from one element to the next: the previous element's end point and station, the current
 * back bearing with -1 meaning unknown, the start point of the current run, and the last curve and
 * spiral. Each element's rows can therefore use what came before, and a curve's PT row also looks
 * one element ahead. Bearings are azimuths in degrees, clockwise from north (+Y) toward east (+X),
 * and the bearing, distance and intersection helpers work in plan using X and Y only. Curve PIs
 * come from CurvePI, which draws both tangents as MicroStation lines and intersects them, while
 * spiral PIs come from Intersect. The string helpers turn angles into display text.
 */
namespace TalroVan {
    
    
    /// <summary>
    /// Holds only static helpers and keeps no state between calls, so its members can be called in
    /// any order.
    /// </summary>
    internal class COGOCalculations {

        /// <summary>
        /// Copies the three coordinates of a GEOPAK point into a new MicroStation Point3d; stations
        /// and other GEOPAK fields are not carried over.
        /// </summary>
        public static Bentley.Interop.MicroStationDGN.Point3d Point3dFromGpkPoint(Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess GpkPoint) {
            Bentley.Interop.MicroStationDGN.Point3d p = new Bentley.Interop.MicroStationDGN.Point3d();
            p.X = GpkPoint.xCoord;
            p.Y = GpkPoint.yCoord;
            p.Z = GpkPoint.zCoord;
            return p;
        }

        /// <summary>
        /// Brings a bearing into the range 0 to 360 by adding or subtracting whole turns, e.g. -30
        /// gives 330 and 725 gives 5. Both ends of the range are kept as they are: 0 returns 0 and
        /// 360 returns 360, whereas BearingOfTwoPointsInDegrees never returns 360.
        /// </summary>
        public static double ValidatedBearing(double Bearing) {
            double ReturnBearing = Bearing;
            while (ReturnBearing < 0) {
                ReturnBearing += 360;
            }
            while (ReturnBearing > 360) {
                ReturnBearing -= 360;
            }
            return ReturnBearing;
        }

        /// <summary>
        /// Returns the signed turn from the back bearing to the ahead bearing, positive clockwise.
        /// Both inputs are normalized first, so a -1 used elsewhere as "no bearing" arrives here as
        /// 359; callers that use that marker must test for it themselves.
        /// </summary>
        public static double CalculateDeflection(double BearingBk, double BearingAh) {
            double Delta = 0;
            BearingBk = ValidatedBearing(BearingBk);
            BearingAh = ValidatedBearing(BearingAh);
            // Back bearing in the northwest quadrant and ahead bearing in the northeast quadrant
            // means the turn crosses north clockwise, e.g. 350 to 10 gives 360 - 350 + 10 = 20.
            if ((BearingBk > 270) && (BearingAh < 90)) {
                Delta = 360 - BearingBk + BearingAh;
            }
            else if ((BearingBk < 90) && (BearingAh > 270)) {
                // Mirror case that crosses north counterclockwise, e.g. 10 to 350 gives 350 - 360
                // - 10 = -20.
                Delta = BearingAh - 360 - BearingBk;
            }
            else {
                // All other pairs use the plain difference with no folding, e.g. 100 to 300 gives
                // 200 and 300 to 100 gives -200.
                Delta = BearingAh - BearingBk;
            }
            return Delta;
        }

        /// <summary>
        /// Formats the turn between two bearings as a positive degrees-minutes-seconds string,
        /// optionally followed by Lt. or Rt. The raw difference is folded onto the shorter way
        /// round the circle.
        /// </summary>
        public static string DeltaStringFromTwoBearings(double BearingBk, double BearingAh, bool IncludeDirection) {
            string PrintValue = "";
            double Delta = 0;
            string Direction = "";
            Delta = BearingAh - BearingBk;
            // A negative difference past -180 is a shorter clockwise turn, e.g. back 350 and ahead
            // 10 give -340, which becomes 20 Rt. Otherwise its magnitude is a left turn, e.g. 90
            // to 60 gives 30 Lt.
            if (Delta < 0) {
                if (System.Math.Abs(Delta) > 180) {
                    Delta = Delta + 360;
                    Direction = " Rt.";
                }
                else {
                    Delta = Delta * -1;
                    Direction = " Lt.";
                }
            }
            else if (Delta > 0) {
                // A positive difference past 180 is a shorter counterclockwise turn, e.g. back 10
                // and ahead 350 give 340, and |340 - 360| = 20 Lt. A difference up to and
                // including 180 is a right turn.
                if (Delta > 180) {
                    Delta = System.Math.Abs(Delta - 360);
                    Direction = " Lt.";
                }
                else {
                    Direction = " Rt.";
                }
            }
            else {
                Direction = "";
            }
            PrintValue = ConvertDegreesToDMS(Delta);
            // A zero turn formats as an empty string, so no direction is appended and the result
            // stays empty.
            if (IncludeDirection && (PrintValue != "")) {
                PrintValue = PrintValue + Direction;
            }
            return PrintValue;
        }

        /// <summary>
        /// Splits decimal degrees into whole degrees, minutes and seconds and formats them as
        /// D^MM'SS.SS", with ^ in place of the degree sign; e.g. 20.5 gives 20^30'00.00". Zero
        /// returns an empty string, which DeltaStringFromTwoBearings relies on.
        /// </summary>
        public static string ConvertDegreesToDMS(double Degrees) {
            string Value = "";
            if (Degrees != 0) {
                double DMS1 = Degrees;
                // Truncate drops the fraction toward zero. The leftover fraction of a degree times
                // 60 gives minutes, and the leftover fraction of a minute times 60 gives seconds.
                double D = System.Math.Truncate(DMS1);
                DMS1 = (DMS1 - D) * 60;
                double ms = System.Math.Truncate(DMS1);
                double Seconds = (DMS1 - ms) * 60;
                // Floating-point error can leave seconds just under 60, which would print as
                // 60.00, so they are carried into the minute instead. E.g. 1.9999999 splits into 1
                // degree, 59 minutes and 59.9996 seconds; the seconds round to 60.00, giving 1
                // degree 60 minutes, and the next check makes that 2^00'00.00".
                if (System.Math.Round(Seconds, 2) == 60) {
                    ms = ms + 1;
                    Seconds = 0;
                }
                // Minutes pushed up to 60 by the carry above roll over into the degrees.
                if (System.Math.Round(ms) == 60) {
                    D = D + 1;
                    ms = 0;
                }
                Value = D.ToString("#0") + "^" + ms.ToString("00") + "\'" + Seconds.ToString("00.00") + "\"";
            }
            return Value;
        }

        /// <summary>
        /// Turns an azimuth into a quadrant bearing measured from north or south toward east or
        /// west, such as N 45^ 30' 0.00" E. The four exact cardinal values return DUE NORTH, DUE
        /// EAST, DUE SOUTH or DUE WEST.
        /// </summary>
        public static string ConvertDegreesToBearing(double Degrees) {
            string Value = "";
            Degrees = ValidatedBearing(Degrees);
            // These are exact equality tests, so a value even slightly off a cardinal direction
            // takes the quadrant form below.
            if (Degrees == 0) {
                Value = "DUE NORTH";
            }
            else if (Degrees == 90) {
                Value = "DUE EAST";
            }
            else if (Degrees == 180) {
                Value = "DUE SOUTH";
            }
            else if (Degrees == 270) {
                Value = "DUE WEST";
            }
            else {
                string BrgPrefix = "";
                string BrgSuffix = "";
                double BrgDistance = 0;
                // Each quadrant gives the angle from the nearer of north or south. E.g. 135.5 is
                // southeast, and 180 - 135.5 = 44.5 prints as S 44^ 30' 0.00" E; 200 gives S 20^
                // 0' 0.00" W.
                if (Degrees < 90) {
                    BrgPrefix = "N ";
                    BrgSuffix = " E";
                    BrgDistance = Degrees;
                }
                else if (Degrees < 180) {
                    BrgPrefix = "S ";
                    BrgSuffix = " E";
                    BrgDistance = 180 - Degrees;
                }
                else if (Degrees < 270) {
                    BrgPrefix = "S ";
                    BrgSuffix = " W";
                    BrgDistance = Degrees - 180;
                }
                else {
                    BrgPrefix = "N ";
                    BrgSuffix = " W";
                    BrgDistance = 360 - Degrees;
                }
                double DMS1 = BrgDistance;
                double D = System.Math.Truncate(DMS1);
                DMS1 = (DMS1 - D) * 60;
                double M = System.Math.Truncate(DMS1);
                double S = (DMS1 - M) * 60;
                // As in ConvertDegreesToDMS, seconds that round to 60.00 are carried into the
                // minute. Minutes and degrees print here without zero padding.
                if (System.Math.Round(S, 2) == 60) {
                    M = M + 1;
                    S = 0;
                }
                if (System.Math.Round(M) == 60) {
                    D = D + 1;
                    M = 0;
                }
                Value = BrgPrefix + D.ToString("#0") + "^ " + M.ToString("#0") + "\' " + S.ToString("#0.00") + "\"" + BrgSuffix;
            }
            return Value;
        }

        /// <summary>
        /// Returns the plan distance between two points and ignores Z. A null point gives 0, and
        /// any exception raised while reading the coordinates is caught and also gives 0.
        /// </summary>
        public static double DistanceBetweenTwoPoints(Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess Point1, Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess Point2) {
            double Distance = 0;
            if ((Point1 == null) || (Point2 == null)) {
                return Distance;
            }
            try {
                Distance = System.Math.Sqrt(System.Math.Pow(Point2.xCoord - Point1.xCoord, 2) + System.Math.Pow(Point2.yCoord - Point1.yCoord, 2));
            }
            catch {
            }
            return Distance;
        }
        
        /// <summary>
        /// Returns the azimuth from Point1 to Point2 plus AddDegrees, folded to at least 0 and
        /// below 360. Callers pass a curve's center as Point1 and Sweep * 90 as AddDegrees to turn
        /// the direction of a radius into the direction of travel at that point.
        /// </summary>
        public static double BearingOfTwoPointsInDegrees(Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess Point1, Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess Point2, double AddDegrees) {
            double Bearing = 0;
            if ((Point1 == null) || (Point2 == null)) {
                return Bearing;
            }
            // Points straight north, south, east or west of each other are handled first, so none
            // of the Atan divisions below can divide by zero. Coincident points fall into the
            // first case and give 0.
            if (Point2.xCoord == Point1.xCoord) {
                if (Point2.yCoord >= Point1.yCoord) {
                    Bearing = 0;
                }
                else {
                    Bearing = System.Math.PI;
                }
            }
            else if (Point2.yCoord == Point1.yCoord) {
                if (Point2.xCoord > Point1.xCoord) {
                    Bearing = System.Math.PI / 2;
                }
                else {
                    Bearing = 270 * System.Math.PI / 180;
                }
            }
            else if ((Point2.xCoord > Point1.xCoord) && (Point2.yCoord > Point1.yCoord)) {
                // Each quadrant adds its starting angle to an Atan of the two offsets. From (0,0),
                // the point (1,-1) gives 90 + 45 = 135, (-1,-1) gives 180 + 45 = 225, and (-1,1)
                // gives 270 + 45 = 315.
                Bearing = System.Math.Atan((Point2.xCoord - Point1.xCoord) / (Point2.yCoord - Point1.yCoord));
            }
            else if ((Point2.xCoord > Point1.xCoord) && (Point2.yCoord < Point1.yCoord)) {
                Bearing = (System.Math.PI / 2) + System.Math.Atan((Point1.yCoord - Point2.yCoord) / (Point2.xCoord - Point1.xCoord));
            }
            else if ((Point2.xCoord < Point1.xCoord) && (Point2.yCoord < Point1.yCoord)) {
                Bearing = System.Math.PI + System.Math.Atan((Point1.xCoord - Point2.xCoord) / (Point1.yCoord - Point2.yCoord));
            }
            else if ((Point2.xCoord < Point1.xCoord) && (Point2.yCoord > Point1.yCoord)) {
                Bearing = 270 * System.Math.PI / 180 + System.Math.Atan((Point2.yCoord - Point1.yCoord) / (Point1.xCoord - Point2.xCoord));
            }
            Bearing *= 180 / System.Math.PI;
            // AddDegrees is added after the conversion to degrees, so it is in degrees. The loops
            // then fold the sum, e.g. 315 + 90 = 405 becomes 45 and -10 becomes 350.
            Bearing += AddDegrees;
            while (Bearing >= 360) {
                Bearing -= 360;
            }
            while (Bearing < 0) {
                Bearing += 360;
            }
            return Bearing;
        }
        
        /// <summary>
        /// Finds a curve's PI by drawing each tangent as a MicroStation line and intersecting the
        /// two lines. Each line starts at the PC or PT and is first laid outward along the radius,
        /// away from the center, for the tangent length plus 5. It is then turned a quarter turn
        /// about its start so that it lies along the tangent. Returns a point with Z 0, or null
        /// when the lines do not meet.
        /// </summary>
        public static Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess CurvePI(Bentley.Civil.Geopak.Services.Geometry.Local.GPKCurveAccess gpkCurve) {
            Bentley.Interop.MicroStationDGN.Point3d CircleCenter = Bentley.MicroStation.InteropServices.Utilities.ComApp.Point3dFromXY(gpkCurve.ccXCood, gpkCurve.ccYCood);
            Bentley.Interop.MicroStationDGN.Point3d PCPoint = Bentley.MicroStation.InteropServices.Utilities.ComApp.Point3dFromXY(gpkCurve.pcXCood, gpkCurve.pcYCood);
            Bentley.Interop.MicroStationDGN.Point3d PTPoint = Bentley.MicroStation.InteropServices.Utilities.ComApp.Point3dFromXY(gpkCurve.ptXCood, gpkCurve.ptYCood);
            // Tangent length R * |tan(delta / 2)| plus 5, e.g. R = 100 and delta = 90 give 100 + 5
            // = 105.
            double D = (gpkCurve.radius * System.Math.Abs(System.Math.Tan(gpkCurve.deltang * System.Math.PI / 180 / 2)) + 5);
            // Interpolation parameter from the center through the PC, where 1 reaches the PC. 1 +
            // 105 / 100 = 2.05 puts the line's end 105 beyond the PC; dividing by the measured
            // center-to-PC distance makes the extension 105 in drawing units.
            double Fraction = 1 + D / Bentley.MicroStation.InteropServices.Utilities.ComApp.Point3dDistanceXY(ref CircleCenter, ref PCPoint);
            // The PT line reuses the same parameter, which gives the same extension because the PT
            // lies on the same circle as the PC.
            Bentley.Interop.MicroStationDGN.Point3d TanPoint1 = Bentley.MicroStation.InteropServices.Utilities.ComApp.Point3dInterpolate(ref CircleCenter, Fraction, ref PCPoint);
            Bentley.Interop.MicroStationDGN.Point3d TanPoint2 = Bentley.MicroStation.InteropServices.Utilities.ComApp.Point3dInterpolate(ref CircleCenter, Fraction, ref PTPoint);
            Bentley.Interop.MicroStationDGN.LineElement Line1 = Bentley.MicroStation.InteropServices.Utilities.ComApp.CreateLineElement2(null, ref PCPoint, ref TanPoint1);
            Bentley.Interop.MicroStationDGN.LineElement Line2 = Bentley.MicroStation.InteropServices.Utilities.ComApp.CreateLineElement2(null, ref PTPoint, ref TanPoint2);
            // The PC and PT lines turn a quarter turn in opposite senses, and the sign of deltang
            // decides which of the two turns clockwise.
            if (gpkCurve.deltang > 0) {
                Line1.RotateAboutZ(ref PCPoint, -(System.Math.PI / 2));
                Line2.RotateAboutZ(ref PTPoint, (System.Math.PI / 2));
            }
            else {
                Line1.RotateAboutZ(ref PCPoint, (System.Math.PI / 2));
                Line2.RotateAboutZ(ref PTPoint, -(System.Math.PI / 2));
            }
            Bentley.Interop.MicroStationDGN.Matrix3d Matrix = Bentley.MicroStation.InteropServices.Utilities.ComApp.Matrix3dIdentity();
            // The identity matrix makes the intersection test work in plan, and only the first
            // intersection point is used.
            Bentley.Interop.MicroStationDGN.Point3d[] intersectionPts = Line1.GetIntersectionPoints(Line2, ref Matrix);
            Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess CurvePI = null;
            if (intersectionPts.Length > 0) {
                CurvePI = PointFromXYZ(intersectionPts[0].X, intersectionPts[0].Y, 0);
            }
            else {
                // When the lines miss, both lines are added to the active model so they appear in
                // the drawing, and null is returned to the caller.
                Bentley.MicroStation.InteropServices.Utilities.ComApp.ActiveModelReference.AddElement(Line1);
                Bentley.MicroStation.InteropServices.Utilities.ComApp.ActiveModelReference.AddElement(Line2);
            }
            return CurvePI;
        }
        
        // Convert a GPK chain element into a list of Point Designation Objects, and return it.
        public static System.Collections.Generic.List<CPData> ControlPointListFromChain(Bentley.Civil.Geopak.Services.Geometry.Local.GPKChainAccess GPKChain) {
            // Walks the chain elements once, in order, and appends rows as each element is
            // reached. Rows for an element can depend on state left by earlier elements, and a
            // curve's PT row depends on the element that follows it. Wherever the running station
            // (the last end station plus the plan distance) differs from an element's own begin
            // station by more than 0.001, an EQ row records both stations.
            System.Collections.Generic.List<CPData> Values = new System.Collections.Generic.List<CPData>();
            // Bearings use -1 to mean "not known yet". BearingBk goes back to -1 after each
            // tangent point, each curve whose PT row is added, and each exit spiral, and the curve
            // and spiral branches test for that value.
            double BearingBk = -1;
            double BearingAh = -1;
            double NextTangInBrg = -1;
            // RefPoint and LastCPPoint mark the start of the current run: the first point, a PC
            // that opens a run, or an entry spiral's TS. The exit-spiral branch intersects from
            // RefPoint and takes its stations from LastCPPoint.
            Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess RefPoint = new Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess();
            Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess NextPoint = new Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess();
            Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess gpkPITemp = new Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess();
            Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess LastCPPoint = new Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess();
            // LastPoint is the end of the previous element, with its station set to that end's
            // station. It stays null until the first element has been handled, which is how the
            // point branch recognizes the first point.
            Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess LastPoint = null;
            // LastSpiral and LastCurve carry the entry spiral and curve forward so later PI rows
            // can refer to them. PTCPData holds a curve's PT row, which the following type 2
            // spiral may add instead of the curve branch; it is cleared once added.
            Bentley.Civil.Geopak.Services.Geometry.Local.GPKSpiralAccess LastSpiral = null;
            Bentley.Civil.Geopak.Services.Geometry.Local.GPKCurveAccess LastCurve = null;
            CPData AheadCPData = null;
            CPData PTCPData = null;
            if (GPKChain != null) {
                int I1 = 0;
                // Elements are dispatched by exact runtime type; an element of any other type
                // produces no rows and leaves all state unchanged.
                while (I1 < GPKChain.listOfElements.Count) {
                    double PIStation = -1;
                    Bentley.Civil.Geopak.Services.Geometry.Local.GPKElementAccess Element = GPKChain.listOfElements[I1];
                    if (Element.GetType() == typeof(Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess)) {
                        //  Begin generation of tangent row
                        Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess ElementPoint = (Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess)Element;
                        // The back bearing comes from the previous element's end point. Before any
                        // row exists BearingBk keeps its current value, which is -1 at the start.
                        if (Values.Count > 0) {
                            BearingBk = BearingOfTwoPointsInDegrees(LastPoint, ElementPoint, 0);
                        }
                        // The ahead bearing points at where the next element starts: the next
                        // point itself, a curve's PC, or a spiral's r1 point. The last element, or
                        // one followed by any other type, gets -1.
                        if (I1 < GPKChain.listOfElements.Count - 1) {
                            if (GPKChain.listOfElements[I1 + 1].GetType() == typeof(Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess)) {
                                NextPoint = (Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess)GPKChain.listOfElements[I1 + 1];
                                BearingAh = BearingOfTwoPointsInDegrees(ElementPoint, NextPoint, 0);
                            }
                            else if (GPKChain.listOfElements[I1 + 1].GetType() == typeof(Bentley.Civil.Geopak.Services.Geometry.Local.GPKCurveAccess)) {
                                Bentley.Civil.Geopak.Services.Geometry.Local.GPKCurveAccess NextCurve = (Bentley.Civil.Geopak.Services.Geometry.Local.GPKCurveAccess)GPKChain.listOfElements[I1 + 1];
                                NextPoint = PointFromXYZ(NextCurve.pcXCood, NextCurve.pcYCood, 0);

                                BearingAh = BearingOfTwoPointsInDegrees(ElementPoint, NextPoint, 0);
                            }
                            else if (GPKChain.listOfElements[I1 + 1].GetType() == typeof(Bentley.Civil.Geopak.Services.Geometry.Local.GPKSpiralAccess)) {
                                Bentley.Civil.Geopak.Services.Geometry.Local.GPKSpiralAccess NextSpiral = (Bentley.Civil.Geopak.Services.Geometry.Local.GPKSpiralAccess)GPKChain.listOfElements[I1 + 1];
                                NextPoint = PointFromXYZ(NextSpiral.r1XCood, NextSpiral.r1YCood, 0);
                                BearingAh = BearingOfTwoPointsInDegrees(ElementPoint, NextPoint, 0);
                            }
                            else {
                                BearingAh = -1;
                            }
                        }
                        else {
                            BearingAh = -1;
                        }
                        // Only LastCPPoint is set for a first point; RefPoint keeps its initial
                        // empty point until a curve or entry spiral sets it.
                        if (Values.Count == 0) {
                            // This is the control Point
                            LastCPPoint = ElementPoint;
                        }
                        PIStation = -1;
                        if (LastPoint != null) {
                            // This is part of the PI calculation
                            PIStation = LastPoint.station + DistanceBetweenTwoPoints(LastPoint, ElementPoint);
                            // A PI row needs both bearings known and a turn of at least
                            // GTSettings.POTTol in magnitude; otherwise the row is a PO. The
                            // deflection is computed even when a bearing is -1, but it is then not
                            // used.
                            double Deflection = CalculateDeflection(BearingBk, BearingAh);
                            if ((BearingAh != -1) && (BearingBk != -1) && (System.Math.Abs(Deflection) >= GpkTangentsAddIn.GTSettings.POTTol)) {
                                AheadCPData = new CPData(CPType.PI, ElementPoint, BearingBk, BearingAh);
                            }
                            else {
                                AheadCPData = new CPData(CPType.PO, ElementPoint, BearingBk, BearingAh);
                            }
                            // StationBk is the running station on arrival, while Station and
                            // StationAh use the point's own begin station, so any gap between them
                            // is an equation.
                            AheadCPData.BearingBk = BearingBk;
                            AheadCPData.StationBk = PIStation;
                            AheadCPData.Station = ElementPoint.beginStation;
                            AheadCPData.StationAh = ElementPoint.beginStation;
                        }
                        else {
                            // This is the POT for the first element
                            AheadCPData = new CPData(CPType.PO, ElementPoint, BearingBk, BearingAh);
                            AheadCPData.StationBk = ElementPoint.beginStation;
                            AheadCPData.Station = ElementPoint.beginStation;
                            AheadCPData.StationAh = ElementPoint.beginStation;
                        }
                        bool NeedMainCP = false;
                        // A point gets its own row only if it is more than 0.01 from its
                        // neighbors. The first row needs the next point farther away than that,
                        // the last element needs to be that far from the previous row's point, and
                        // a middle point must be that far from both. This drops points that sit on
                        // a PC, PT or spiral end already in the list.
                        if ((Values.Count == 0 && DistanceBetweenTwoPoints(ElementPoint, NextPoint) > 0.01) || (I1 == GPKChain.listOfElements.Count - 1 && DistanceBetweenTwoPoints(Values[Values.Count - 1].GPKPoint, ElementPoint) > 0.01) || (Values.Count > 0 && DistanceBetweenTwoPoints(Values[Values.Count - 1].GPKPoint, ElementPoint) > 0.01 && I1 < GPKChain.listOfElements.Count - 1 && DistanceBetweenTwoPoints(ElementPoint, NextPoint) > 0.01)) {
                            NeedMainCP = true;
                        }
                        // When the running station and the point's station differ by more than
                        // 0.001, an EQ row is added before the point's own row, with the arriving
                        // station back and the point's station ahead. The point's row then gets
                        // SweepDir -1.
                        if (System.Math.Abs(AheadCPData.StationBk - ElementPoint.beginStation) > 0.001) {
                            PIStation = AheadCPData.StationBk;
                            CPData EqCPData = new CPData(CPType.EQ, ElementPoint, BearingBk, BearingAh);
                            EqCPData.BearingBk = BearingBk;
                            EqCPData.StationBk = PIStation;
                            EqCPData.Station = ElementPoint.beginStation;
                            EqCPData.StationAh = ElementPoint.beginStation;
                            AheadCPData.SweepDir = -1;
                            Values.Add(EqCPData);
                        }
                        if (NeedMainCP) {
                            Values.Add(AheadCPData);
                        }
                        // The point's ahead bearing is not kept: BearingBk returns to -1, so a
                        // following curve opens a new run and takes its tangent at the PC as the
                        // back bearing.
                        BearingBk = -1;
                        LastPoint = ElementPoint;
                        //  End generation of tangent row
                    }
                    else if (Element.GetType() == typeof(Bentley.Civil.Geopak.Services.Geometry.Local.GPKCurveAccess)) {
                        // Sweep below is the sign of deltang, +1 or -1; a zero deltang gives 0/0,
                        // which is NaN.
                        Bentley.Civil.Geopak.Services.Geometry.Local.GPKCurveAccess Curve = (Bentley.Civil.Geopak.Services.Geometry.Local.GPKCurveAccess)Element;
                        Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess CenterPoint = PointFromXYZ(Curve.ccXCood, Curve.ccYCood, 0);
                        Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess PCPoint = PointFromXYZ(Curve.pcXCood, Curve.pcYCood, 0);
                        Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess PTPoint = PointFromXYZ(Curve.ptXCood, Curve.ptYCood, 0);
                        Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess CurvePIPoint = CurvePI(Curve);
                        double Sweep = Curve.deltang / System.Math.Abs(Curve.deltang);
                        // ArcLength holds R * |delta| in radians, the length along the arc, e.g.
                        // R = 500 and delta = 30 give 261.80. The PT station is the begin station
                        // plus this value.
                        double ArcLength = System.Math.Abs(Curve.radius * Curve.deltang * System.Math.PI / 180);
                        // Adding Sweep * 90 to the bearing from the center to the PC or PT turns
                        // the radius into the direction of travel at that end.
                        double CurveBkDirection = BearingOfTwoPointsInDegrees(CenterPoint, PCPoint, Sweep * 90);
                        double CurveAhDirection = BearingOfTwoPointsInDegrees(CenterPoint, PTPoint, Sweep * 90);
                        LastCurve = Curve;
                        // Do the CurvePC row which uses the information from the previous point
                        if (Values.Count == 0) {
                            // This is the first row
                            RefPoint = PointFromXYZ(Curve.pcXCood, Curve.pcYCood, 0);
                            // RefPoint is a new point at the PC and LastCPPoint refers to the same
                            // object, so setting LastCPPoint.station also sets RefPoint.station.
                            LastCPPoint = RefPoint;
                            LastCPPoint.station = Curve.beginStation;
                            BearingBk = BearingOfTwoPointsInDegrees(CenterPoint, RefPoint, Sweep * 90);
                            NextTangInBrg = BearingBk;
                            AheadCPData = new CPData(CPType.PC, PCPoint, NextTangInBrg, NextTangInBrg);
                            AheadCPData.Curve = Curve;
                            AheadCPData.StationBk = Curve.beginStation;
                            AheadCPData.Station = Curve.beginStation;
                            AheadCPData.StationAh = Curve.beginStation;
                            AheadCPData.SweepDir = (int)Sweep;
                            Values.Add(AheadCPData);
                        }
                        else {
                            NextTangInBrg = BearingOfTwoPointsInDegrees(CenterPoint, PCPoint, Sweep * 90);
                            // If the previous element closed its run (BearingBk is -1), this PC
                            // opens a new one. RefPoint and LastCPPoint become the PCPoint object
                            // itself, so giving LastCPPoint a station also sets it on PCPoint.
                            // After an entry spiral BearingBk is still set, so the run keeps the
                            // spiral's TS.
                            if (BearingBk == -1) {
                                BearingBk = NextTangInBrg;
                                RefPoint = PCPoint;
                                LastCPPoint = PCPoint;
                                LastCPPoint.station = Curve.beginStation;
                            }
                            AheadCPData = new CPData(CPType.PC, PCPoint, NextTangInBrg, NextTangInBrg);
                            AheadCPData.Curve = Curve;
                            AheadCPData.StationBk = Curve.beginStation;
                            AheadCPData.Station = Curve.beginStation;
                            AheadCPData.StationAh = Curve.beginStation;
                            AheadCPData.SweepDir = (int)Sweep;
                            Values.Add(AheadCPData);
                        }
                        // A curve's EQ row is added after its PC row and compares the running
                        // station at the PC with the curve's begin station.
                        if (LastPoint != null) {
                            PIStation = LastPoint.station + DistanceBetweenTwoPoints(LastPoint, PCPoint);
                            if (System.Math.Abs(PIStation - Curve.beginStation) > 0.001) {
                                AheadCPData = new CPData(CPType.EQ, PCPoint, NextTangInBrg, NextTangInBrg);
                                AheadCPData.StationBk = PIStation;
                                AheadCPData.Station = Curve.beginStation;
                                AheadCPData.StationAh = Curve.beginStation;
                                AheadCPData.SweepDir = (int)Sweep;
                                Values.Add(AheadCPData);
                            }
                        }
                        // Do the CurveCD row which uses the information from the previous point
                        AheadCPData = new CPData(CPType.CD, CurvePIPoint, CurveBkDirection, CurveAhDirection);
                        AheadCPData.Curve = Curve;
                        AheadCPData.StationBk = Curve.beginStation;
                        // The CD row sits at the curve PI, with the tangents at the PC and PT as
                        // its directions and the PC, PI and PT stations. E.g. begin 1000, R = 500
                        // and delta = 30 give 1000, 1000 + 500 * tan 15 = 1133.97, and 1000 +
                        // 261.80 = 1261.80.
                        AheadCPData.Station = Curve.beginStation + Curve.radius * System.Math.Tan(0.5 * System.Math.Abs(Curve.deltang * System.Math.PI / 180));
                        AheadCPData.StationAh = Curve.beginStation + ArcLength;
                        AheadCPData.SweepDir = (int)Sweep;
                        Values.Add(AheadCPData);
                        // A separate PI row at the same point and station links the curve to the
                        // entry spiral before it; LastSpiral is null when no entry spiral is
                        // pending.
                        AheadCPData = new CPData(CPType.PI, CurvePIPoint, CurveBkDirection, CurveAhDirection);
                        AheadCPData.StationBk = Curve.beginStation + Curve.radius * System.Math.Tan(.5 * System.Math.Abs(Curve.deltang * System.Math.PI / 180));
                        AheadCPData.Curve = Curve;
                        AheadCPData.Station = AheadCPData.StationBk;
                        AheadCPData.StationAh = AheadCPData.StationBk;
                        AheadCPData.SpiralBk = LastSpiral;
                        AheadCPData.SweepDir = (int)Sweep;
                        Values.Add(AheadCPData);
                        // Have to do the PT row here since we need the Next point
                        // we need to do PT here, because we have to know the
                        // direction of the next element in order to determine
                        // the PT bearing ahead.
                        bool GenPI = false;
                        // GenPI decides whether the PT row is added now. It stays false when the
                        // next element is a spiral that is not type 1, or is of an unlisted type;
                        // the type 2 spiral branch adds the held row itself.
                        if (I1 < GPKChain.listOfElements.Count - 1) {
                            if (GPKChain.listOfElements[I1 + 1].GetType() == typeof(Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess)) {
                                NextPoint = (Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess)GPKChain.listOfElements[I1 + 1];
                                // A next point more than 0.001 from the PT gives the bearing along
                                // the tangent that follows; a point on the PT gives the curve's
                                // own tangent at the PT instead.
                                if (!PointEqualsPoint(PTPoint, NextPoint, .001)) {
                                    BearingAh = BearingOfTwoPointsInDegrees(PTPoint, NextPoint, 0);
                                    GenPI = true;
                                }
                                else {
                                    NextPoint = PTPoint;
                                    BearingAh = BearingOfTwoPointsInDegrees(CenterPoint, PTPoint, Sweep * 90);
                                    GenPI = true;
                                }
                            }
                            else if (GPKChain.listOfElements[I1 + 1].GetType() == typeof(Bentley.Civil.Geopak.Services.Geometry.Local.GPKCurveAccess)) {
                                Bentley.Civil.Geopak.Services.Geometry.Local.GPKCurveAccess NextCurve = (Bentley.Civil.Geopak.Services.Geometry.Local.GPKCurveAccess)GPKChain.listOfElements[I1 + 1];
                                Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess NextPCPoint = PointFromXYZ(NextCurve.pcXCood, NextCurve.pcYCood, 0);
                                // The same test is made against a following curve's PC.
                                if (!PointEqualsPoint(PTPoint, NextPCPoint, .001)) {
                                    NextPoint = PointFromXYZ(NextCurve.pcXCood, NextCurve.pcYCood, 0);
                                    BearingAh = BearingOfTwoPointsInDegrees(PTPoint, NextPoint, 0);
                                    GenPI = true;
                                }
                                else {
                                    NextPoint = PTPoint;
                                    BearingAh = BearingOfTwoPointsInDegrees(CenterPoint, PTPoint, Sweep * 90);
                                    GenPI = true;
                                }
                            }
                            else if (GPKChain.listOfElements[I1 + 1].GetType() == typeof(Bentley.Civil.Geopak.Services.Geometry.Local.GPKSpiralAccess)) {
                                Bentley.Civil.Geopak.Services.Geometry.Local.GPKSpiralAccess NextSpiral = (Bentley.Civil.Geopak.Services.Geometry.Local.GPKSpiralAccess)GPKChain.listOfElements[I1 + 1];
                                // An entry spiral (type 1) begins a tangent that runs from the PT
                                // to the spiral's first point. Any other spiral type continues
                                // directly from the curve, so the ahead bearing is the curve's
                                // tangent at the PT.
                                if (NextSpiral.type == 1) {
                                    // Entry Spiral, need to use the first point on the spiral to determine bearing
                                    NextPoint = PointFromXYZ(NextSpiral.r1XCood, NextSpiral.r1YCood, 0);
                                    BearingAh = BearingOfTwoPointsInDegrees(PTPoint, NextPoint, 0);
                                    GenPI = true;
                                }
                                else {
                                    NextPoint = PTPoint;
                                    BearingAh = BearingOfTwoPointsInDegrees(CenterPoint, PTPoint, Sweep * 90);
                                }
                            }
                        }
                        else {
                            // When the curve is the last element of the chain, the PT bearing is
                            // the curve's tangent there.
                            NextPoint = PTPoint;
                            BearingAh = BearingOfTwoPointsInDegrees(CenterPoint, PTPoint, Sweep * 90);
                            GenPI = true;
                        }
                        // The PT row uses the same bearing back and ahead, taken from the ahead
                        // direction found above.
                        PTCPData = new CPData(CPType.PT, PTPoint, BearingAh, BearingAh);
                        PTCPData.Curve = Curve;
                        PTCPData.StationBk = Curve.beginStation + ArcLength;
                        PTCPData.Station = PTCPData.StationBk;
                        PTCPData.StationAh = PTCPData.StationBk;
                        PTCPData.SweepDir = (int)Sweep;
                        if (GenPI) {
                            Values.Add(PTCPData);
                            PTCPData = null;
                            BearingBk = -1;
                        }
                        // LastPoint shares the PTPoint object, and its station becomes the curve's
                        // end station, the begin station plus ArcLength.
                        LastPoint = PTPoint;
                        LastPoint.station = Curve.beginStation + ArcLength;
                    }
                    else if (Element.GetType() == typeof(Bentley.Civil.Geopak.Services.Geometry.Local.GPKSpiralAccess)) {
                        Bentley.Civil.Geopak.Services.Geometry.Local.GPKSpiralAccess Spiral = (Bentley.Civil.Geopak.Services.Geometry.Local.GPKSpiralAccess)Element;
                        // The TS is the r1 point, the SCPoint used for the SD row comes from the
                        // spiral's pi coordinates, and the far end comes from r2.
                        Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess TSPoint = PointFromXYZ(Spiral.r1XCood, Spiral.r1YCood, 0);
                        Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess SCPoint = PointFromXYZ(Spiral.piXCood, Spiral.piYCood, 0);
                        Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess STPoint = PointFromXYZ(Spiral.r2XCood, Spiral.r2YCood, 0);
                        // Normalizing writes back into the spiral object itself, so anything that
                        // reads this spiral later sees the normalized azimuths.
                        Spiral.azb = ValidatedBearing(Spiral.azb);
                        Spiral.azh = ValidatedBearing(Spiral.azh);
                        // Sweep is the sign of the spiral's turn from azb to azh, e.g. 350 to 10
                        // turns +20 and gives +1; equal azimuths give 0/0, which is NaN.
                        double Sweep = CalculateDeflection(Spiral.azb, Spiral.azh);
                        Sweep /= System.Math.Abs(Sweep);
                        // An EQ row goes before the spiral's rows when the running station at the
                        // TS differs from the spiral's begin station by more than 0.001. It
                        // carries BearingBk, which may still be -1.
                        if (LastPoint != null) {
                            PIStation = LastPoint.station + DistanceBetweenTwoPoints(LastPoint, TSPoint);
                            if (System.Math.Abs(PIStation - Spiral.beginStation) > .001) {
                                AheadCPData = new CPData(CPType.EQ, TSPoint, BearingBk, BearingBk);
                                AheadCPData.StationBk = PIStation;
                                AheadCPData.Station = Spiral.beginStation;
                                AheadCPData.StationAh = Spiral.beginStation;
                                AheadCPData.SweepDir = (int)Sweep;
                                Values.Add(AheadCPData);
                            }
                        }
                        // Type 1 is handled as an entry spiral: it opens a run at the TS, sets the
                        // back bearing to azb, and emits TS, SD and SC rows, with the SC row at
                        // the r2 point at the begin station plus |length|. LastSpiral keeps the
                        // spiral for the PI rows of the curve and exit spiral that follow, and
                        // LastCurve is cleared so that only a curve after it joins the group.
                        if (Spiral.type == 1) {
                            RefPoint = TSPoint;
                            BearingBk = Spiral.azb;
                            LastCPPoint = TSPoint;
                            LastCPPoint.station = Spiral.beginStation;
                            // TSRow
                            AheadCPData = new CPData(CPType.TS, TSPoint, Spiral.azb, Spiral.azb);
                            AheadCPData.SpiralBk = Spiral;
                            AheadCPData.StationBk = Spiral.beginStation;
                            AheadCPData.Station = Spiral.beginStation;
                            AheadCPData.StationAh = AheadCPData.StationBk;
                            AheadCPData.SweepDir = (int)Sweep;
                            Values.Add(AheadCPData);
                            // SDRow
                            AheadCPData = new CPData(CPType.SD, SCPoint, Spiral.azb, Spiral.azh);
                            AheadCPData.SpiralBk = Spiral;
                            AheadCPData.StationBk = Spiral.beginStation;
                            // The SD station uses the straight plan distance from the TS to
                            // SCPoint, while StationAh and the SC station use the spiral's
                            // absolute length.
                            AheadCPData.Station = Spiral.beginStation + DistanceBetweenTwoPoints(TSPoint, SCPoint);
                            AheadCPData.StationAh = Spiral.beginStation + System.Math.Abs(Spiral.length);
                            AheadCPData.SweepDir = (int)Sweep;
                            Values.Add(AheadCPData);
                            // SCRow
                            AheadCPData = new CPData(CPType.SC, STPoint, Spiral.azh, Spiral.azh);
                            AheadCPData.SpiralBk = Spiral;
                            AheadCPData.StationBk = Spiral.beginStation + System.Math.Abs(Spiral.length);
                            AheadCPData.Station = AheadCPData.StationBk;
                            AheadCPData.StationAh = AheadCPData.StationBk;
                            AheadCPData.SweepDir = (int)Sweep;
                            Values.Add(AheadCPData);
                            LastSpiral = Spiral;
                            LastCurve = null;
                        }
                        else if (Spiral.type == 2) {
                            // Type 2 is handled as an exit spiral. If no run is open, azb becomes
                            // the back bearing so the PI test below can still pass.
                            if (Values.Count == 0 || BearingBk == -1) {
                                BearingBk = Spiral.azb;
                            }
                            NextPoint = STPoint;
                            BearingAh = Spiral.azh;
                            // The overall PI is where the line from RefPoint along the run's back
                            // bearing meets the line through the spiral's end along azh. Its
                            // station is the run start's station plus the plan distance to the PI.
                            // For a spiral-curve-spiral group, RefPoint and BearingBk come from
                            // the entry spiral's TS and azb, and parallel lines give no PI row.
                            if (BearingBk >= 0 && BearingAh >= 0) {
                                gpkPITemp = new Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess();
                                if (Intersect(RefPoint, BearingBk, NextPoint, BearingAh, ref gpkPITemp)) {
                                    AheadCPData = new CPData(CPType.PI, gpkPITemp, BearingBk, BearingAh);
                                    AheadCPData.StationBk = LastCPPoint.station + DistanceBetweenTwoPoints(LastCPPoint, gpkPITemp);
                                    AheadCPData.Station = AheadCPData.StationBk;
                                    AheadCPData.StationAh = AheadCPData.StationBk;
                                    AheadCPData.Curve = LastCurve;
                                    AheadCPData.SpiralBk = LastSpiral;
                                    AheadCPData.SpiralAh = Spiral;
                                    AheadCPData.SweepDir = (int)Sweep;
                                    Values.Add(AheadCPData);
                                }
                            }
                            // The PT row held from the preceding curve is added here, after the
                            // overall PI and before the CS row, because the curve branch did not
                            // add it when a non-entry spiral followed. With no PT row held,
                            // as after an entry spiral, none is added.
                            if (PTCPData != null) {
                                Values.Add(PTCPData);
                                PTCPData = null;
                            }
                            // CSRow
                            AheadCPData = new CPData(CPType.CS, TSPoint, Spiral.azb, Spiral.azb);
                            // The CS row is placed at the r1 point and the ST row at the r2 point,
                            // the reverse of the entry spiral's TS and SC placement.
                            AheadCPData.SpiralBk = Spiral;
                            AheadCPData.StationBk = Spiral.beginStation;
                            AheadCPData.Station = AheadCPData.StationBk;
                            AheadCPData.StationAh = AheadCPData.StationBk;
                            AheadCPData.SweepDir = (int)Sweep;
                            Values.Add(AheadCPData);
                            // SDRow
                            AheadCPData = new CPData(CPType.SD, SCPoint, Spiral.azb, Spiral.azh);
                            AheadCPData.SpiralBk = Spiral;
                            AheadCPData.StationBk = Spiral.beginStation;
                            AheadCPData.Station = AheadCPData.StationBk + DistanceBetweenTwoPoints(TSPoint, SCPoint);
                            AheadCPData.StationAh = Spiral.beginStation + System.Math.Abs(Spiral.length);
                            AheadCPData.SweepDir = (int)Sweep;
                            Values.Add(AheadCPData);
                            // STRow
                            AheadCPData = new CPData(CPType.ST, STPoint, Spiral.azh, Spiral.azh);
                            AheadCPData.SpiralBk = Spiral;
                            AheadCPData.StationBk = Spiral.beginStation + System.Math.Abs(Spiral.length);
                            AheadCPData.Station = AheadCPData.StationBk;
                            AheadCPData.StationAh = AheadCPData.StationBk;
                            AheadCPData.SweepDir = (int)Sweep;
                            Values.Add(AheadCPData);
                            // Closing the run: BearingBk returns to -1 and LastSpiral is cleared,
                            // so a later curve does not link to this group's entry spiral.
                            BearingBk = -1;
                            LastSpiral = null;
                        }
                        // For either spiral type, the next element takes its stations from the r2
                        // point at the begin station plus |length|.
                        LastPoint = STPoint;
                        LastPoint.station = Spiral.beginStation + System.Math.Abs(Spiral.length);
                    }
                    I1++;
                }
            }
            return Values;
        }

        /// <summary>
        /// Intersects two unbounded lines, each given by a point and an azimuth, by making a second
        /// point 100 units along each bearing. Numerator is the cross product of (Point2 -
        /// Point1) with the second direction, and Denom is the cross product of the two directions.
        /// Only X and Y of IntersectPoint are written, and on parallel lines it is left unchanged
        /// and false is returned.
        /// </summary>
        public static bool Intersect(Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess Point1, double Bearing1, Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess Point2, double Bearing2, ref Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess IntersectPoint) {
            Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess Ang1Point = LocatePoint(Point1, Bearing1, 100);
            Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess Ang2Point = LocatePoint(Point2, Bearing2, 100);
            double Numerator = (Point1.yCoord - Point2.yCoord) * (Ang2Point.xCoord - Point2.xCoord) - (Point1.xCoord - Point2.xCoord) * (Ang2Point.yCoord - Point2.yCoord);
            double Denom = (Ang1Point.xCoord - Point1.xCoord) * (Ang2Point.yCoord - Point2.yCoord) - (Ang1Point.yCoord - Point1.yCoord) * (Ang2Point.xCoord - Point2.xCoord);
            if (Denom == 0) {
                // LINES ARE PARALLEL
                return false;
            }
            // TempD counts 100-unit steps along the first line and is negative when the crossing
            // lies behind Point1. E.g. (0,0) at bearing 0 and (50,50) at bearing 270 give
            // Numerator 5000 and Denom 10000, so TempD = 0.5 and the result is (0,50).
            double TempD = Numerator / Denom;
            IntersectPoint.xCoord = Point1.xCoord + TempD * (Ang1Point.xCoord - Point1.xCoord);
            IntersectPoint.yCoord = Point1.yCoord + TempD * (Ang1Point.yCoord - Point1.yCoord);
            return true;
        }

        /// <summary>
        /// Returns true only when the plan distance is strictly below Tolerance, so points exactly
        /// Tolerance apart count as different. Z is ignored, and a null point throws.
        /// </summary>
        public static bool PointEqualsPoint(Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess Point1, Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess Point2, double Tolerance) {
            double d = System.Math.Sqrt(System.Math.Pow(Point2.xCoord - Point1.xCoord, 2) + System.Math.Pow(Point2.yCoord - Point1.yCoord, 2));
            if (d < Tolerance) {
                return true;
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Builds a new GEOPAK point; only the three coordinates are set here.
        /// </summary>
        public static Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess PointFromXYZ(double XCoord, double YCoord, double ZCoord) {
            Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess p = new Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess();
            p.xCoord = XCoord;
            p.yCoord = YCoord;
            p.zCoord = ZCoord;
            return p;
        }

        /// <summary>
        /// Moves Distance from StartPoint along an azimuth. The bearing is reduced to an angle from
        /// the north-south axis, and the quadrant sets the signs of the X and Y offsets. E.g.
        /// bearing 135 and distance 100 give B = 45, so X grows by 70.71 and Y falls by 70.71. Any
        /// bearing of 270 or more, including one past 360, takes the last branch, and the result
        /// has Z 0.
        /// </summary>
        public static Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess LocatePoint(Bentley.Civil.Geopak.Services.Geometry.Local.GPKPointAccess StartPoint, double BearingDegrees, double Distance) {
            double X = StartPoint.xCoord;
            double Y = StartPoint.yCoord;
            double B = 0;
            double SignX = 1;
            double SignY = 1;
            if (BearingDegrees < 90) {
                B = BearingDegrees;
            }
            else if (BearingDegrees < 180) {
                B = 180 - BearingDegrees;
                SignY = -1;
            }
            else if (BearingDegrees < 270) {
                B = BearingDegrees - 180;
                SignX = -1;
                SignY = -1;
            }
            else {
                B = 360 - BearingDegrees;
                SignX = -1;
            }
            B *= System.Math.PI / 180;
            double DX = System.Math.Sin(B) * Distance;
            double DY = System.Math.Cos(B) * Distance;
            X = X + SignX * DX;
            Y = Y + SignY * DY;
            return PointFromXYZ(X, Y, 0);
        }
    }
}
