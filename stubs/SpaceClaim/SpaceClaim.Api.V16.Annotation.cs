// Stand-in for the CAD host's API (SpaceClaim.Api.V16): a plain stand-in, not a modeler; it holds only the members the add-in calls.
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16.Geometry;
using Point = SpaceClaim.Api.V16.Geometry.Point;

namespace SpaceClaim.Api.V16
{
    public interface IAnnotationParent : IDocObject
    {
        Plane AnnotationPlane { get; }
        IList<Table> Tables { get; }
    }

    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right
    }

    public enum BarcodeType
    {
        Code39,
        QRCode
    }

    public class DrawingSheet : DocObject, IAnnotationParent
    {
        public DrawingSheet(Document document, string name)
            : base(document)
        {
            Name = name;
        }

        public string Name { get; set; }
        public Plane AnnotationPlane => Plane.PlaneXY;
        public IList<Table> Tables => GetChildren<Table>().ToList();
    }

    // An annotation placed on its parent's plane at a point, by one of its anchor points.
    public abstract class Annotation : DocObject
    {
        protected Annotation(IAnnotationParent parent, PointUV location, LocationPoint anchorPoint)
            : base(parent as DocObject)
        {
            Location = parent.AnnotationPlane.Evaluate(location).Point;
            AnchorPoint = anchorPoint;
        }

        public Point Location { get; set; }
        public LocationPoint AnchorPoint { get; private set; }
        public new IAnnotationParent Parent => (IAnnotationParent)base.Parent;
        public Plane Plane => Parent.AnnotationPlane;
        /// <summary>
        /// The anchorPoint argument is ignored here: the stored point is returned whichever anchor
        /// is asked for, because nothing moves the location to match an anchor. The host's API
        /// instead gives the position of the anchor point that is requested.
        /// </summary>
        public PointUV GetLocation(LocationPoint anchorPoint) => Plane.ProjectPoint(Location).Param;

        public void SetLocation(PointUV location, LocationPoint anchorPoint)
        {
            Location = Plane.Evaluate(location).Point;
            AnchorPoint = anchorPoint;
        }

        protected static PointUV OnPlane(IAnnotationParent parent, Point point) => parent.AnnotationPlane.ProjectPoint(point).Param;
    }

    public interface INote : IDocObject
    {
        new Note Master { get; }
        string Text { get; }
        IEnumerable<ITrimmedCurve> TextOutline { get; }
    }

    public class Note : Annotation, INote
    {
        private Note(IAnnotationParent parent, PointUV location, LocationPoint anchorPoint, double height, string text)
            : base(parent, location, anchorPoint)
        {
            Height = height;
            Text = text;
        }

        public double Height { get; set; }
        public string Text { get; set; }
        public AnnotationSpace AnnotationSpace { get; set; }

        // Glyph outlines are drawn by the host's font engine; the stand-in has none.
        public IEnumerable<ITrimmedCurve> TextOutline => new ITrimmedCurve[0];
        public new Note Master => this;
        public static Note Create(IAnnotationParent parent, PointUV location, LocationPoint anchorPoint, double height, string text) => new Note(parent, location, anchorPoint, height, text);
        public static Note Create(IAnnotationParent parent, Point location, LocationPoint anchorPoint, double height, string text) => new Note(parent, OnPlane(parent, location), anchorPoint, height, text);
    }

    public class Barcode : Annotation
    {
        private Barcode(IAnnotationParent parent, PointUV location, BarcodeType type, string data)
            : base(parent, location, LocationPoint.Center)
        {
            Type = type;
            Data = data;
        }

        public BarcodeType Type { get; }
        public string Data { get; }
        public static Barcode Create(IAnnotationParent parent, PointUV location, BarcodeType type, string data) => new Barcode(parent, location, type, data);
    }

    public class Callout
    {
        public string Text { get; set; } = string.Empty;
    }

    public class TableCell
    {
        public TableCell(string text)
        {
            Callouts = new List<Callout> { new Callout { Text = text ?? string.Empty } };
        }

        public IList<Callout> Callouts { get; }
        public int EndIndex => Callouts[0].Text.Length;
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public void InsertText(int index, string text) => Callouts[0].Text = Callouts[0].Text.Insert(index, text);
        public void ReplaceText(int start, int end, string text) => Callouts[0].Text = Callouts[0].Text.Remove(start, end - start).Insert(start, text);
    }

    public class TableRow
    {
        private readonly Table table;

        internal TableRow(Table table, double height, IEnumerable<TableCell> cells)
        {
            this.table = table;
            Height = height;
            Cells = cells.ToList();
        }

        public double Height { get; set; }
        public IList<TableCell> Cells { get; }
        public void Delete() => table.RemoveRow(this);
    }

    public class TableColumn
    {
        private readonly Table table;
        private readonly int index;

        internal TableColumn(Table table, int index)
        {
            this.table = table;
            this.index = index;
        }

        public double Width { get; set; }
        public IList<TableCell> Cells => table.Rows.Select(r => r.Cells[index]).ToList();
    }

    // A grid of text cells; rows and columns hold what was given and inserted.
    public class Table : Annotation
    {
        private readonly List<TableRow> rows = new List<TableRow>();
        private readonly List<TableColumn> columns = new List<TableColumn>();

        private Table(IAnnotationParent parent, PointUV location, LocationPoint anchorPoint, double rowHeight, double columnWidth, double textHeight, string[,] content)
            : base(parent, location, anchorPoint)
        {
            TextHeight = textHeight;
            int rowCount = content.GetLength(0), columnCount = content.GetLength(1);
            for (int c = 0; c < columnCount; c++)
            {
                columns.Add(new TableColumn(this, c) { Width = columnWidth });
            }

            for (int r = 0; r < rowCount; r++)
            {
                rows.Add(new TableRow(this, rowHeight, Enumerable.Range(0, columnCount).Select(c => new TableCell(content[r, c]))));
            }
        }

        public double TextHeight { get; }
        public new Table Master => this;
        public IList<TableRow> Rows => rows;
        public IList<TableColumn> Columns => columns;

        public static Table Create(IAnnotationParent parent, PointUV location, LocationPoint anchorPoint, double rowHeight, double columnWidth, double textHeight, string[,] content) =>
            new Table(parent, location, anchorPoint, rowHeight, columnWidth, textHeight, content);

        public TableRow InsertRow(int index, double height)
        {
            var row = new TableRow(this, height, columns.Select(c => new TableCell(string.Empty)));
            rows.Insert(index, row);
            Touch();
            return row;
        }

        internal void RemoveRow(TableRow row)
        {
            rows.Remove(row);
            Touch();
        }
    }
}
