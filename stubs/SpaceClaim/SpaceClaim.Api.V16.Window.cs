// Stand-in for the CAD host's API (SpaceClaim.Api.V16): a plain stand-in, not a modeler; it holds only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Point = SpaceClaim.Api.V16.Geometry.Point;
using System.Windows.Forms;
using SpaceClaim.Api.V16.Display;
using SpaceClaim.Api.V16.Geometry;

namespace SpaceClaim.Api.V16
{
    // What a window shows and what is selected in it.
    public class InteractionContext
    {
        private ICollection<IDocObject> selection = new List<IDocObject>();

        internal InteractionContext(Window window)
        {
            Window = window;
        }

        public Window Window { get; }
        public IDocObject Preselection { get; set; }
        public Line CursorRay { get; set; }
        public Point? PreselectionPoint { get; set; }
        public DatumPlane ActiveDatum { get; set; }
        public Plane SectionPlane { get; set; }

        public ICollection<IDocObject> Selection
        {
            get => selection;
            set
            {
                // The host tells of a change only when the selected set is another one.
                var old = selection;
                selection = value?.ToList() ?? new List<IDocObject>();
                if (old.Count != selection.Count || old.Except(selection).Any())
                {
                    Window.OnSelectionChanged();
                }
            }
        }

        // An orthographic view along the window's projection frame, one unit to a pixel.
        public System.Drawing.Point ProjectToScreen(Point point)
        {
            Frame view = Window.Projection ?? Frame.World;
            Vector v = point - view.Origin;
            return new System.Drawing.Point((int)Math.Round(Vector.Dot(v, view.DirX.UnitVector)), (int)Math.Round(Vector.Dot(v, view.DirY.UnitVector)));
        }

        public IDocObject SingleSelection
        {
            get => selection.Count == 1 ? selection.First() : null;
            set => Selection = value == null ? new List<IDocObject>() : new List<IDocObject> { value };
        }
    }

    public class SceneContext
    {
        public IDocObject Context { get; set; }
        public Plane SectionPlane { get; set; }
    }

    public class Window
    {
        private static readonly List<Window> windows = new List<Window>();
        private Tool activeTool;

        private Window(Document document)
        {
            Document = document;
            ActiveContext = new InteractionContext(this);
            SceneContext = new SceneContext { Context = document?.MainPart };
            windows.Add(this);
        }

        public event EventHandler SelectionChanged;
        public static event EventHandler<SubjectEventArgs<Window>> WindowCloseAgreed;

        public static Window ActiveWindow { get; private set; }
        public static IEnumerable<Window> AllWindows => windows;
        public Document Document { get; }
        public InteractionContext ActiveContext { get; }
        public SceneContext SceneContext { get; }
        public IDocObject Scene => SceneContext.Context;
        public InteractionMode InteractionMode { get; set; } = InteractionMode.Solid;
        public Tool ActiveTool => activeTool;
        public bool IsClosed { get; private set; }

        public static Window Create(Document document)
        {
            var window = new Window(document);
            ActiveWindow = window;
            return window;
        }

        // Switches to the tool: the old tool is disabled, the new one initialized and enabled.
        public void SetTool(Tool tool)
        {
            if (activeTool != null)
            {
                activeTool.Disable();
            }

            activeTool = tool;
            if (tool != null)
            {
                tool.Attach(this);
            }
        }

        internal void OnSelectionChanged() => SelectionChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// The body is empty in this stub, so the view does not change; in SpaceClaim the call
        /// zooms the view so that the window's contents fit in it.
        /// </summary>
        public void ZoomExtents()
        {
        }

        /// <summary>
        /// The zoomExtents argument is ignored in this stub and the frame is only stored for
        /// ProjectToScreen; in SpaceClaim a true value also zooms the view to fit its contents.
        /// </summary>
        public void SetProjection(Frame frame, bool zoomExtents)
        {
            Projection = frame;
        }

        public Frame Projection { get; private set; }

        // The view turned by the given projection matrix (world frame carried along).
        public void SetProjection(Matrix projection, bool zoomExtents, bool animate) => SetProjection(projection * Frame.World, zoomExtents);

        public void Close()
        {
            WindowCloseAgreed?.Invoke(this, new SubjectEventArgs<Window>(this));
            SetTool(null);
            IsClosed = true;
            windows.Remove(this);
            if (ActiveWindow == this)
            {
                ActiveWindow = windows.LastOrDefault();
            }
        }
    }

    public class ToolGuideLayout
    {
        private readonly List<KeyValuePair<int, Command>> buttons = new List<KeyValuePair<int, Command>>();

        public IList<KeyValuePair<int, Command>> Buttons => buttons;
        public void AddButtonGroup(int group, params Command[] commands)
        {
            foreach (var command in commands)
            {
                buttons.Add(new KeyValuePair<int, Command>(group, command));
            }
        }

        public void AddButtonGroup(int group, params Extensibility.CommandCapsule[] capsules) => AddButtonGroup(group, capsules.Select(c => c.Command).ToArray());

        // A group of plain buttons, as many as given.
        public void AddButtonGroup(ButtonGroup kind, params Command[] commands) => AddButtonGroup(commands.Length, commands);
    }

    public enum ButtonGroup
    {
        Buttons,
    }

    public class Readout
    {
        internal Readout(Point position, Direction direction)
        {
            Position = position;
            Direction = direction;
        }

        public Point Position { get; set; }
        public Direction Direction { get; set; }
        public Point? TargetPoint { get; set; }
        public double? Value { get; set; }
        public bool UseLeader { get; set; }
        public bool IsReadOnly { get; set; }
        public IList<ReadoutField> Fields { get; private set; } = new List<ReadoutField>();
        public void SetFields(params ReadoutField[] fields) => Fields = fields.ToList();
        public bool IsDeleted { get; private set; }
        public void Delete() => IsDeleted = true;
    }

    public abstract class ValueConverter
    {
    }

    public class ReadoutField
    {
        public ReadoutField(string label, ValueConverter converter)
        {
            Label = label;
            Converter = converter;
        }

        public string Label { get; }
        public ValueConverter Converter { get; }
    }

    public class Handle
    {
        internal Handle(Color color, Point point, Direction direction)
        {
            Color = color;
            Point = point;
            Direction = direction;
        }

        public Color Color { get; }
        public Point Point { get; }
        public Direction Direction { get; }
        public bool IsDeleted { get; private set; }
        public void Delete() => IsDeleted = true;
    }

    public class Indicator
    {
        internal Indicator(IEnumerable<IDocObject> objects, Point? point)
        {
            Objects = objects?.ToList() ?? new List<IDocObject>();
            Point = point;
        }

        public IList<IDocObject> Objects { get; }
        public Point? Point { get; }
        public bool IsDeleted { get; private set; }
        public void Delete() => IsDeleted = true;
    }

    // The host's own selection tool, set by its Select command.
    internal sealed class SelectTool : Tool
    {
        public SelectTool()
            : base("Select", InteractionMode.Solid)
        {
        }
    }

    // Base of interactive tools: the host calls the virtual On… members; the tool holds its display and readouts.
    public abstract class Tool
    {
        private readonly List<Readout> readouts = new List<Readout>();
        private readonly List<Indicator> indicators = new List<Indicator>();

        protected Tool(InteractionMode mode)
            : this(mode, mode)
        {
        }

        protected Tool(string name, InteractionMode mode)
            : this(mode, mode)
        {
            Name = name;
        }

        protected Tool(InteractionMode mode, InteractionMode initialMode)
        {
            InteractionMode = mode;
            InitialInteractionMode = initialMode;
        }

        public string Name { get; }
        public InteractionMode InteractionMode { get; }
        public InteractionContext InteractionContext => Window?.ActiveContext;
        public InteractionMode InitialInteractionMode { get; }
        public Window Window { get; private set; }
        public Graphic Rendering { get; set; }
        public string StatusText { get; set; }
        public ICollection<Type> SelectionTypes { get; set; }
        public Cursor Cursor { get; set; }
        public ToolGuideLayout ToolGuideLayout { get; private set; }
        public bool IsEnabled { get; private set; }
        public IEnumerable<Readout> Readouts => readouts.Where(r => !r.IsDeleted);
        public List<Indicator> Indicators => indicators;
        public virtual string OptionsXml => null;

        internal void Attach(Window window)
        {
            Window = window;
            OnInitialize();
            IsEnabled = true;
            OnEnable(true);
        }

        internal void Disable()
        {
            if (IsEnabled)
            {
                IsEnabled = false;
                OnEnable(false);
            }
        }

        public void Close()
        {
            if (Window != null && Window.ActiveTool == this)
            {
                Window.SetTool(null);
            }
        }

        protected void SetToolGuideLayout(ToolGuideLayout layout) => ToolGuideLayout = layout;

        /// <summary>
        /// The isEditable and isDimension arguments are ignored in this stub, so IsReadOnly stays
        /// false even when isEditable is false; in SpaceClaim a readout created as not editable
        /// cannot be typed into by the user.
        /// </summary>
        public Readout CreateLengthReadout(Point position, Direction direction, bool isEditable = true, bool isDimension = false)
        {
            var readout = new Readout(position, direction);
            readouts.Add(readout);
            return readout;
        }

        /// <summary>
        /// The handle is neither kept in a list of the tool's nor drawn in this stub, so a caller
        /// that drops it loses it; in SpaceClaim the handle is shown in the window for the user to
        /// drag.
        /// </summary>
        public Handle CreateDirectionHandle(Color color, Point point, Direction direction) => new Handle(color, point, direction);

        public Indicator CreateIndicator(Point point)
        {
            var indicator = new Indicator(null, point);
            indicators.Add(indicator);
            return indicator;
        }

        public Indicator CreateIndicator(IEnumerable<IDocObject> objects)
        {
            var indicator = new Indicator(objects, null);
            indicators.Add(indicator);
            return indicator;
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnEnable(bool enable)
        {
        }

        protected virtual bool OnKeyDown(Keys modifiers, Keys code) => false;
        protected virtual bool OnKeyUp(Keys modifiers, Keys code) => false;
        protected virtual bool OnMouseWheel(System.Drawing.Point cursorPos, int delta) => false;
        protected virtual bool OnMouseMove(System.Drawing.Point cursorPos, Line cursorRay, MouseButtons button) => false;
        protected virtual bool OnMouseDown(System.Drawing.Point cursorPos, Line cursorRay, MouseButtons button) => false;
        protected virtual bool OnMouseUp(System.Drawing.Point cursorPos, Line cursorRay, MouseButtons button) => false;
        protected virtual bool OnClickEvent(System.Drawing.Point cursorPos, Line cursorRay) => false;
        protected virtual bool OnDragEvent(System.Drawing.Point cursorPos, Line cursorRay) => false;
        protected virtual bool OnPickbox(ICollection<IDocObject> objects) => false;
        protected virtual bool OnClickStart(System.Drawing.Point cursorPos, Line cursorRay) => false;

        protected virtual void OnClickMove(System.Drawing.Point cursorPos, Line cursorRay)
        {
        }

        protected virtual bool OnClickEnd(System.Drawing.Point cursorPos, Line cursorRay) => false;

        protected virtual void OnClickCancel()
        {
        }

        protected virtual void OnReadoutEdited(Readout readout, int field, double newValue)
        {
        }

        // Host side: deliver a user's input to the tool.
        public bool KeyDown(Keys modifiers, Keys code) => OnKeyDown(modifiers, code);
        public bool KeyUp(Keys modifiers, Keys code) => OnKeyUp(modifiers, code);
        public bool MouseWheel(System.Drawing.Point cursorPos, int delta) => OnMouseWheel(cursorPos, delta);
        public bool MouseMove(System.Drawing.Point cursorPos, Line cursorRay, MouseButtons button) => OnMouseMove(cursorPos, cursorRay, button);
        public bool MouseDown(System.Drawing.Point cursorPos, Line cursorRay, MouseButtons button) => OnMouseDown(cursorPos, cursorRay, button);
        public bool MouseUp(System.Drawing.Point cursorPos, Line cursorRay, MouseButtons button) => OnMouseUp(cursorPos, cursorRay, button);
        public bool Click(System.Drawing.Point cursorPos, Line cursorRay) => OnClickEvent(cursorPos, cursorRay);
        public bool Drag(System.Drawing.Point cursorPos, Line cursorRay) => OnDragEvent(cursorPos, cursorRay);
        public bool ClickStart(System.Drawing.Point cursorPos, Line cursorRay) => OnClickStart(cursorPos, cursorRay);
        public void ClickMove(System.Drawing.Point cursorPos, Line cursorRay) => OnClickMove(cursorPos, cursorRay);
        public bool ClickEnd(System.Drawing.Point cursorPos, Line cursorRay) => OnClickEnd(cursorPos, cursorRay);
        public void ClickCancel() => OnClickCancel();
        public bool Pickbox(ICollection<IDocObject> objects) => OnPickbox(objects);
        public void EditReadout(Readout readout, int field, double newValue) => OnReadoutEdited(readout, field, newValue);
    }
}
