/*
 * Plain stand-in for MicroStation's DGN object model, not the real product: the application with
 * its workspace, active settings, design file and model, and the line, text and cell elements that
 * the add-in creates. The design file is a plain one: it holds the level Default, the line styles
 * 0 to 7, the MicroStation font STANDARD and the machine's TrueType fonts, and Find gives null for
 * a name it doesn't hold. A new element takes the active level, colour, line style and weight, and
 * a text element also the active text style. The model keeps the elements added to it, in order,
 * and prints one line for each, so that a run shows what was drawn. Geometry works in plan.
 */
namespace Bentley.Interop.MicroStationDGN
{
    #region using...
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Globalization;
    #endregion

    public struct Point3d
    {
        public double X;
        public double Y;
        public double Z;

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", X, Y);
        } // ToString
    } // struct Point3d

    /// <summary>
    /// The stand-in draws in plan only, so a rotation matrix carries nothing.
    /// </summary>
    public struct Matrix3d
    {
    } // struct Matrix3d

    public enum MsdTextJustification
    {
        msdTextJustificationLeftTop,
        msdTextJustificationLeftCenter,
        msdTextJustificationLeftBaseline,
        msdTextJustificationCenterTop,
        msdTextJustificationCenterCenter,
        msdTextJustificationCenterBaseline,
        msdTextJustificationRightTop,
        msdTextJustificationRightCenter,
        msdTextJustificationRightBaseline
    } // enum MsdTextJustification

    public enum MsdFontType
    {
        msdFontTypeMicroStation,
        msdFontTypeWindowsTrueType
    } // enum MsdFontType

    public abstract class NamedItem
    {
        public string Name { get; private set; }

        protected NamedItem(string Name)
        {
            this.Name = Name;
        } // NamedItem
    } // class NamedItem

    public class Level : NamedItem
    {
        public Level(string Name) : base(Name)
        {
        } // Level
    } // class Level

    public class LineStyle : NamedItem
    {
        public LineStyle(string Name) : base(Name)
        {
        } // LineStyle
    } // class LineStyle

    public class Font : NamedItem
    {
        public MsdFontType Type { get; private set; }

        public Font(string Name, MsdFontType Type) : base(Name)
        {
            this.Type = Type;
        } // Font
    } // class Font

    /// <summary>
    /// A design file's table of levels, line styles or fonts; names match without regard to case.
    /// </summary>
    public class NamedItems<T> where T : NamedItem
    {
        internal readonly List<T> Items = new List<T>();

        public T Find(string Name, object StartAfter)
        {
            return Items.Find(Item => string.Equals(Item.Name, Name, StringComparison.OrdinalIgnoreCase));
        } // Find
    } // class NamedItems

    public class Levels : NamedItems<Level>
    {
    } // class Levels

    public class LineStyles : NamedItems<LineStyle>
    {
    } // class LineStyles

    public class Fonts : NamedItems<Font>
    {
        public Font Find(MsdFontType Type, string Name, object StartAfter)
        {
            return Items.Find(F => F.Type == Type && string.Equals(F.Name, Name, StringComparison.OrdinalIgnoreCase));
        } // Find
    } // class Fonts

    public class DesignFile
    {
        public Levels Levels { get; private set; }
        public LineStyles LineStyles { get; private set; }
        public Fonts Fonts { get; private set; }

        public DesignFile()
        {
            Levels = new Levels();
            Levels.Items.Add(new Level("Default"));
            LineStyles = new LineStyles();
            for (int I = 0; I <= 7; I++)
            {
                LineStyles.Items.Add(new LineStyle(I.ToString()));
            } // for I
            Fonts = new Fonts();
            Fonts.Items.Add(new Font("STANDARD", MsdFontType.msdFontTypeMicroStation));
            using (InstalledFontCollection Installed = new InstalledFontCollection())
            {
                foreach (FontFamily Family in Installed.Families)
                {
                    Fonts.Items.Add(new Font(Family.Name, MsdFontType.msdFontTypeWindowsTrueType));
                } // foreach Family
            } // using
        } // DesignFile
    } // class DesignFile

    public class TextStyle
    {
        public Font Font { get; private set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public MsdTextJustification Justification { get; set; }

        public void let_Font(Font NewFont)
        {
            Font = NewFont;
        } // let_Font
    } // class TextStyle

    /// <summary>
    /// The level, colour, line style and weight that the active settings and an element both carry.
    /// </summary>
    public abstract class Symbolized
    {
        public Level Level { get; private set; }
        public int Color { get; set; }
        public LineStyle LineStyle { get; private set; }
        public int LineWeight { get; set; }

        public void let_Level(Level NewLevel)
        {
            Level = NewLevel;
        } // let_Level

        public void let_LineStyle(LineStyle NewLineStyle)
        {
            LineStyle = NewLineStyle;
        } // let_LineStyle
    } // class Symbolized

    public class Settings : Symbolized
    {
        public TextStyle TextStyle { get; private set; }

        public Settings(DesignFile File)
        {
            let_Level(File.Levels.Items[0]);
            let_LineStyle(File.LineStyles.Items[0]);
            TextStyle = new TextStyle();
            TextStyle.let_Font(File.Fonts.Items[0]);
            TextStyle.Height = 1.0;
            TextStyle.Width = 1.0;
            TextStyle.Justification = MsdTextJustification.msdTextJustificationLeftBaseline;
        } // Settings
    } // class Settings

    public class Workspace
    {
        /// <summary>
        /// A configuration variable is read from the process's environment variable of that name;
        /// one that isn't set gives an empty string.
        /// </summary>
        public string ConfigurationVariableValue(string Name, bool Expand)
        {
            return Environment.GetEnvironmentVariable(Name) ?? "";
        } // ConfigurationVariableValue
    } // class Workspace

    public abstract class Element : Symbolized
    {
        protected Element(Settings Active)
        {
            let_Level(Active.Level);
            Color = Active.Color;
            let_LineStyle(Active.LineStyle);
            LineWeight = Active.LineWeight;
        } // Element

        protected abstract string Shape();

        public override string ToString()
        {
            return string.Format("{0} level={1} color={2} style={3} weight={4} {5}", GetType().Name.Replace("Element", ""),
                Level.Name, Color, LineStyle.Name, LineWeight, Shape());
        } // ToString
    } // class Element

    public class LineElement : Element
    {
        public Point3d StartPoint;
        public Point3d EndPoint;

        public LineElement(Settings Active, Point3d StartPoint, Point3d EndPoint) : base(Active)
        {
            this.StartPoint = StartPoint;
            this.EndPoint = EndPoint;
        } // LineElement

        /// <summary>
        /// Turns both ends about the pivot, counter-clockwise for a positive angle in radians.
        /// </summary>
        public void RotateAboutZ(ref Point3d Pivot, double Radians)
        {
            StartPoint = Rotated(StartPoint, Pivot, Radians);
            EndPoint = Rotated(EndPoint, Pivot, Radians);
        } // RotateAboutZ

        private static Point3d Rotated(Point3d ThePoint, Point3d Pivot, double Radians)
        {
            double DX = ThePoint.X - Pivot.X;
            double DY = ThePoint.Y - Pivot.Y;
            ThePoint.X = Pivot.X + DX * Math.Cos(Radians) - DY * Math.Sin(Radians);
            ThePoint.Y = Pivot.Y + DX * Math.Sin(Radians) + DY * Math.Cos(Radians);
            return ThePoint;
        } // Rotated

        /// <summary>
        /// Gives the point where the two segments, as drawn, cross in plan, and none where they
        /// don't, or where they are parallel.
        /// </summary>
        public Point3d[] GetIntersectionPoints(Element Other, ref Matrix3d View)
        {
            LineElement OtherLine = Other as LineElement;
            if (OtherLine == null)
            {
                return new Point3d[0];
            } // if
            double DX1 = EndPoint.X - StartPoint.X, DY1 = EndPoint.Y - StartPoint.Y;
            double DX2 = OtherLine.EndPoint.X - OtherLine.StartPoint.X, DY2 = OtherLine.EndPoint.Y - OtherLine.StartPoint.Y;
            double Denom = DX1 * DY2 - DY1 * DX2;
            if (Denom == 0)
            {
                return new Point3d[0];
            } // if parallel
            double SX = OtherLine.StartPoint.X - StartPoint.X, SY = OtherLine.StartPoint.Y - StartPoint.Y;
            double T = (SX * DY2 - SY * DX2) / Denom;
            double U = (SX * DY1 - SY * DX1) / Denom;
            const double Tolerance = 1e-9;
            if (T < -Tolerance || T > 1 + Tolerance || U < -Tolerance || U > 1 + Tolerance)
            {
                return new Point3d[0];
            } // if the crossing lies off either segment
            Point3d Crossing = new Point3d();
            Crossing.X = StartPoint.X + T * DX1;
            Crossing.Y = StartPoint.Y + T * DY1;
            return new Point3d[] { Crossing };
        } // GetIntersectionPoints

        protected override string Shape()
        {
            return StartPoint + " - " + EndPoint;
        } // Shape
    } // class LineElement

    public class TextElement : Element
    {
        public string Text;
        public Point3d Origin;
        public Font Font;
        public double Height;
        public double Width;
        public MsdTextJustification Justification;

        public TextElement(Settings Active, string Text, Point3d Origin) : base(Active)
        {
            this.Text = Text;
            this.Origin = Origin;
            Font = Active.TextStyle.Font;
            Height = Active.TextStyle.Height;
            Width = Active.TextStyle.Width;
            Justification = Active.TextStyle.Justification;
        } // TextElement

        protected override string Shape()
        {
            return string.Format(CultureInfo.InvariantCulture, "font={0} height={1} just={2} at {3} \"{4}\"",
                Font == null ? "" : Font.Name, Height, Justification.ToString().Replace("msdTextJustification", ""), Origin, Text);
        } // Shape
    } // class TextElement

    public class CellElement : Element
    {
        public string Name;
        public string Library;
        public Point3d Origin;
        public Point3d Scale;

        public CellElement(Settings Active, string Name, string Library, Point3d Origin, Point3d Scale) : base(Active)
        {
            this.Name = Name;
            this.Library = Library;
            this.Origin = Origin;
            this.Scale = Scale;
        } // CellElement

        protected override string Shape()
        {
            return string.Format(CultureInfo.InvariantCulture, "cell={0} library={1} scale={2} at {3}", Name, Library, Scale.X, Origin);
        } // Shape
    } // class CellElement

    public class ModelReference
    {
        public readonly List<Element> Elements = new List<Element>();

        public void AddElement(Element NewElement)
        {
            Elements.Add(NewElement);
            Console.WriteLine(NewElement);
        } // AddElement
    } // class ModelReference

    /// <summary>
    /// The element makers ignore a template element: the add-in passes none.
    /// </summary>
    public class Application
    {
        public Workspace ActiveWorkspace { get; private set; }
        public DesignFile ActiveDesignFile { get; private set; }
        public Settings ActiveSettings { get; private set; }
        public ModelReference ActiveModelReference { get; private set; }
        /// <summary>
        /// The stand-in keeps only the attached library's name; its cells carry it.
        /// </summary>
        private string AttachedCellLibrary = "";
        private readonly LineStyle ByLevel = new LineStyle("ByLevel");

        public Application()
        {
            ActiveWorkspace = new Workspace();
            ActiveDesignFile = new DesignFile();
            ActiveSettings = new Settings(ActiveDesignFile);
            ActiveModelReference = new ModelReference();
        } // Application

        public LineStyle ByLevelLineStyle()
        {
            return ByLevel;
        } // ByLevelLineStyle

        public Point3d Point3dFromXY(double X, double Y)
        {
            Point3d NewPoint = new Point3d();
            NewPoint.X = X;
            NewPoint.Y = Y;
            return NewPoint;
        } // Point3dFromXY

        public double Point3dDistanceXY(ref Point3d Point1, ref Point3d Point2)
        {
            return Math.Sqrt(Math.Pow(Point2.X - Point1.X, 2) + Math.Pow(Point2.Y - Point1.Y, 2));
        } // Point3dDistanceXY

        /// <summary>
        /// The point at Fraction of the way from Point0 to Point1: 0 gives Point0, 1 gives Point1.
        /// </summary>
        public Point3d Point3dInterpolate(ref Point3d Point0, double Fraction, ref Point3d Point1)
        {
            Point3d NewPoint = new Point3d();
            NewPoint.X = Point0.X + Fraction * (Point1.X - Point0.X);
            NewPoint.Y = Point0.Y + Fraction * (Point1.Y - Point0.Y);
            NewPoint.Z = Point0.Z + Fraction * (Point1.Z - Point0.Z);
            return NewPoint;
        } // Point3dInterpolate

        public Matrix3d Matrix3dIdentity()
        {
            return new Matrix3d();
        } // Matrix3dIdentity

        public LineElement CreateLineElement2(Element Template, ref Point3d StartPoint, ref Point3d EndPoint)
        {
            return new LineElement(ActiveSettings, StartPoint, EndPoint);
        } // CreateLineElement2

        public TextElement CreateTextElement1(Element Template, string Text, ref Point3d Origin, ref Matrix3d Rotation)
        {
            return new TextElement(ActiveSettings, Text, Origin);
        } // CreateTextElement1

        public void AttachCellLibrary(string LibraryName)
        {
            AttachedCellLibrary = LibraryName;
        } // AttachCellLibrary

        public CellElement CreateCellElement2(string CellName, ref Point3d Origin, ref Point3d Scale, bool TrueScale, ref Matrix3d Rotation)
        {
            return new CellElement(ActiveSettings, CellName, AttachedCellLibrary, Origin, Scale);
        } // CreateCellElement2
    } // class Application
} // Bentley.Interop.MicroStationDGN
