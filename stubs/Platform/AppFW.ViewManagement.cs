// Replacement for the maker's platform (Valdano.DradaRio.AppFW.ViewManagement): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.PunchLibrary;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;

namespace Valdano.DradaRio.AppFW.ViewManagement
{
    /// <summary>The tool active in a graphics window, with the status message it shows.</summary>
    public class TcActiveTool
    {
        public TcActiveTool(Tool tool)
        {
            Tool = tool;
        }

        public Tool Tool { get; }

        public string StatusMessage { get; private set; }

        public void SetStatusMessage(string message) => StatusMessage = message;
    }

    public interface TiGraphicsWindow
    {
        Window NativeWindow { get; }

        TiDocument Document { get; }

        TcActiveTool ActiveTool { get; }

        void ZoomExtents();
    }

    /// <summary>A host window as the platform sees it.</summary>
    public class TcGraphicsWindow : TiGraphicsWindow
    {
        private TcActiveTool mActiveTool;

        public TcGraphicsWindow(Window window)
        {
            NativeWindow = window;
        }

        public Window NativeWindow { get; }

        public TiDocument Document => TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>()?.GetDocument(NativeWindow.Document);

        public TcActiveTool ActiveTool
        {
            get
            {
                if (NativeWindow.ActiveTool == null)
                {
                    return null;
                }

                if (mActiveTool?.Tool != NativeWindow.ActiveTool)
                {
                    mActiveTool = new TcActiveTool(NativeWindow.ActiveTool);
                }

                return mActiveTool;
            }
        }

        public void ZoomExtents() => NativeWindow.ZoomExtents();
    }

    public interface TiWindowManager
    {
        TiGraphicsWindow ActiveWindow { get; }
    }

    /// <summary>Keeps one graphics window per host window; the active one is the host's active window.</summary>
    public class TcWindowManager : TiWindowManager
    {
        private readonly Dictionary<Window, TcGraphicsWindow> mWindows = new Dictionary<Window, TcGraphicsWindow>();

        public TiGraphicsWindow ActiveWindow
        {
            get
            {
                var window = Window.ActiveWindow;
                if (window == null)
                {
                    return null;
                }

                if (!mWindows.TryGetValue(window, out var known))
                {
                    known = new TcGraphicsWindow(window);
                    mWindows[window] = known;
                }

                return known;
            }
        }
    }

    /// <summary>A data session that can save the parts of an assembly.</summary>
    public interface TiCanSave
    {
        void CreateParts(ICollection<TcPartInfo> parts);

        void SaveAssembly(TiDocument solutionDocument, ICollection<TcPartInfo> parts, byte[] assemblyXml);
    }

    /// <summary>The named parameters of a form tool; numbers are stored invariant, lengths in metres and angles in degrees.</summary>
    public class TcFormParameters : TiPropertyParameters
    {
        private static readonly string[] AngleNames = { "alpha", "beta" };
        private static readonly string[] PlainNumberNames = { "ToolId", "FormDirection" };

        public IDictionary<string, string> PropertyParameters { get; } = new Dictionary<string, string>();

        public void SetValue(string name, string value) => PropertyParameters[name] = value;

        public string GetValue(string name) => PropertyParameters.TryGetValue(name, out var value) ? value : null;

        public bool TryGetValue(string name, out string value) => PropertyParameters.TryGetValue(name, out value);

        public bool HasParameter(string name) => PropertyParameters.ContainsKey(name);

        /// <summary>The value as the user reads it: angles in degrees, other numbers as lengths in the user unit, texts and identifiers (tool id, direction) as they are.</summary>
        public string GetDisplayValue(string name)
        {
            var value = GetValue(name);
            if (PlainNumberNames.Contains(name) || !double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
            {
                return value;
            }

            return AngleNames.Contains(name, System.StringComparer.OrdinalIgnoreCase)
                ? number.ToString("0.###", CultureInfo.CurrentCulture) + "°"
                : new TcLength(number).ConvertToUserUnit();
        }

        public override bool Equals(object obj) =>
            obj is TcFormParameters other && other.PropertyParameters.Count == PropertyParameters.Count &&
            PropertyParameters.All(p => other.PropertyParameters.TryGetValue(p.Key, out var value) && value == p.Value);

        public override int GetHashCode() => PropertyParameters.Aggregate(0, (hash, p) => hash ^ p.Key.GetHashCode() ^ (p.Value?.GetHashCode() ?? 0));
    }

    /// <summary>
    /// The progress of a long operation, from zeroPercent to hundredPercent, shown on the host's status line while
    /// it lasts; disposing it ends the display.
    /// </summary>
    public sealed class TcProgressTracker : IDisposable
    {
        private int mProgress;

        private TcProgressTracker(int hundredPercent, int zeroPercent, string label)
        {
            HundredPercent = hundredPercent;
            ZeroPercent = zeroPercent;
            Label = label;
            mProgress = zeroPercent;
        }

        public static TcProgressTracker Current { get; private set; }

        public int HundredPercent { get; }

        public int ZeroPercent { get; }

        public string Label { get; }

        public bool IsDisposed { get; private set; }

        public int Progress
        {
            get => mProgress;
            set => mProgress = Math.Max(ZeroPercent, Math.Min(HundredPercent, value));
        }

        public static TcProgressTracker Create(int hundredPercent, int zeroPercent, string label) => Current = new TcProgressTracker(hundredPercent, zeroPercent, label);

        public void Dispose()
        {
            IsDisposed = true;
            if (Current == this)
            {
                Current = null;
            }
        }
    }

    /// <summary>The view of a problem (user task) in the problems panel; its data context is the task's pre-execution.</summary>
    public class TcProblemViewState
    {
        public object DataContext { get; set; }
    }

    /// <summary>The texts of the platform's view management.</summary>
    public static class ViewManagementResource
    {
        public static string DefineBaselineFaceStatusMessage => "Select the baseline face";
    }
}
