// Stand-in for the CAD host's API (SpaceClaim.Api.V16): a plain stand-in, not a modeler; it holds only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using SpaceClaim.Api.V16.Extensibility;

namespace SpaceClaim.Api.V16
{
    public delegate void CancelStatusEventHandler(object sender, EventArgs e, CancelStatus status);

    public class CancelStatus
    {
        public bool Cancel { get; set; }
    }

    public static class Application
    {
        public static event CancelStatusEventHandler ExitProposed;

        public static IList<object> OptionsPages { get; } = new List<object>();
        public static IList<KeyValuePair<Type, object>> SelectionHandlers { get; } = new List<KeyValuePair<Type, object>>();
        public static IList<FileHandler> FileHandlers { get; } = new List<FileHandler>();
        public static IList<SheetMetalBendHandler> SheetMetalBendHandlers { get; } = new List<SheetMetalBendHandler>();
        public static IList<string> SuppressedProperties { get; } = new List<string>();
        public static System.Windows.Forms.IWin32Window MainWindow { get; } = new HostMainWindow();
        public static bool IsExiting { get; private set; }

        // Host side: after every add-in's Initialize, and when the host picks its default tool.
        public static void CompleteStartup()
        {
            foreach (var addIn in AddIn.LoadedAddIns)
            {
                addIn.Initialized();
            }
        }

        public static void SetDefaultTool()
        {
            if (!AddIn.LoadedAddIns.Any(a => a.SetDefaultTool()))
            {
                Command.GetCommand("Select").Execute();
            }
        }

        // Host side: the host's main form is open (add-ins post work to it with BeginInvoke), and the host runs the work posted to it.
        public static void ShowMainForm()
        {
            if (System.Windows.Forms.Application.OpenForms.Count == 0)
            {
                new System.Windows.Forms.Form { ShowInTaskbar = false, Opacity = 0 }.Show();
            }
        }

        public static void DoEvents() => System.Windows.Forms.Application.DoEvents();

        public static void AddOptionsPage(object page) => OptionsPages.Add(page);
        public static void AddSelectionHandler<T>(object handler) where T : class => SelectionHandlers.Add(new KeyValuePair<Type, object>(typeof(T), handler));
        public static void AddFileHandler(FileHandler handler) => FileHandlers.Add(handler);
        public static void AddSheetMetalBendHandler(SheetMetalBendHandler handler) => SheetMetalBendHandlers.Add(handler);
        public static void SuppressProperty(string propertyPath) => SuppressedProperties.Add(propertyPath);
        public static void ReportStatus(string message) => Console.WriteLine($"Host status: {message}");

        public static void Exit()
        {
            var status = new CancelStatus();
            ExitProposed?.Invoke(null, EventArgs.Empty, status);
            IsExiting = !status.Cancel;
            Console.WriteLine(IsExiting ? "Host: exit" : "Host: exit cancelled");
        }

        private sealed class HostMainWindow : System.Windows.Forms.IWin32Window
        {
            /// <summary>
            /// There is no window behind this stub, so the handle is always zero; in SpaceClaim it
            /// is the handle of the host's main window, which dialogs use as their owner.
            /// </summary>
            public IntPtr Handle => IntPtr.Zero;
        }
    }

    public static class Options
    {
        private static CultureInfo culture = CultureInfo.CurrentUICulture;

        public static event EventHandler CultureChanged;

        public static CultureInfo Culture
        {
            get => culture;
            set
            {
                culture = value;
                CultureChanged?.Invoke(null, EventArgs.Empty);
            }
        }
    }

    public class SubjectEventArgs<T> : EventArgs
    {
        public SubjectEventArgs(T subject)
        {
            Subject = subject;
        }

        public T Subject { get; }
    }

    public class CommandTextChangedEventArgs : EventArgs
    {
        public CommandTextChangedEventArgs(string oldValue, string newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public string OldValue { get; }
        public string NewValue { get; }
    }

    public class CommandExecutingEventArgs : EventArgs
    {
        public CommandExecutingEventArgs(Command command)
        {
            Command = command;
        }

        public Command Command { get; }
        public bool Cancel { get; set; }
    }

    public class ExecutionContext
    {
        public ExecutionContext(Window window, string data = null)
        {
            Window = window;
            Data = data;
        }

        public Window Window { get; }
        public string Data { get; }
    }

    public abstract class ControlState
    {
    }

    public class ComboBoxState : ControlState
    {
        private ComboBoxState(IList<string> items, int selectedIndex, string text, bool isEditable)
        {
            Items = items;
            SelectedIndex = selectedIndex;
            Text = text;
            IsEditable = isEditable;
        }

        public IList<string> Items { get; }
        public int SelectedIndex { get; }
        public string Text { get; }
        public bool IsEditable { get; }
        public static ComboBoxState CreateFixed(IList<string> items, int selectedIndex) => new ComboBoxState(items, selectedIndex, selectedIndex >= 0 && selectedIndex < items.Count ? items[selectedIndex] : null, false);
        public static ComboBoxState CreateEditable(IList<string> items, string text) => new ComboBoxState(items, items.IndexOf(text), text, true);
    }

    public delegate void Task();

    public class Command
    {
        private static readonly Dictionary<string, Command> registry = new Dictionary<string, Command>();

        private Command(string name)
        {
            Name = name;
        }

        public static event EventHandler<SubjectEventArgs<Command>> CommandExecuted;

        public event EventHandler<CommandTextChangedEventArgs> TextChanged;
        public event EventHandler<CommandExecutingEventArgs> Executing;
        public event EventHandler Executed;
        public event EventHandler Updating;

        public string Name { get; }
        public string Hint { get; set; }
        public string DisabledHint { get; set; }
        public string HelpId { get; set; }
        public Image Image { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public bool IsChecked { get; set; }
        public ControlState ControlState { get; set; }
        public char ShortcutMnemonic { get; set; }
        public bool IsDeleted { get; private set; }
        public CommandCapsule Capsule { get; internal set; }

        public string Text { get; set; }

        // Host side: the user edits the command's text box or picks a combo entry.
        public void EnterText(string value)
        {
            string old = Text;
            Text = value;
            if (old != value)
            {
                TextChanged?.Invoke(this, new CommandTextChangedEventArgs(old, value));
            }
        }

        public static Command Create(string name)
        {
            if (!registry.TryGetValue(name, out Command command) || command.IsDeleted)
            {
                command = new Command(name);
                registry[name] = command;
            }

            return command;
        }

        // The host's own commands exist on first request; the add-in's exist once created.
        public static Command GetCommand(string name) => name == null ? null : Create(name);

        public void Execute() => Execute(new ExecutionContext(Window.ActiveWindow), Rectangle.Empty);
        public static void Execute(string name) => GetCommand(name).Execute();
        public void ExecuteWithData(string data) => Execute(new ExecutionContext(Window.ActiveWindow, data), Rectangle.Empty);
        public void Execute(ExecutionContext context) => Execute(context, Rectangle.Empty);

        public void Execute(ExecutionContext context, Rectangle buttonRect)
        {
            Update();
            if (!IsEnabled)
            {
                Console.WriteLine($"Host: command {Name} is disabled");
                return;
            }

            var args = new SubjectEventArgs<Command>(this);
            var executing = new CommandExecutingEventArgs(this);
            Executing?.Invoke(this, executing);
            if (executing.Cancel)
            {
                return;
            }

            if (Capsule != null)
            {
                Capsule.Execute(this, context, buttonRect);
            }
            else if (Name == "Select")
            {
                // The host's Select command sets its selection tool in the active window.
                Window.ActiveWindow?.SetTool(new SelectTool());
            }
            else
            {
                // A host command that has no capsule and is not Select only writes a line in this
                // stub; in SpaceClaim executing a built-in command carries out that command.
                Console.WriteLine($"Host: command {Name} executed");
            }

            Executed?.Invoke(this, EventArgs.Empty);
            CommandExecuted?.Invoke(this, args);
        }

        public void Update()
        {
            Updating?.Invoke(this, EventArgs.Empty);
            Capsule?.Update(this);
        }

        public void Delete()
        {
            IsDeleted = true;
            registry.Remove(Name);
        }

        public override string ToString() => Name;
    }

    public static class Api
    {
        private static readonly HashSet<object> keptAlive = new HashSet<object>();

        // Objects kept alive are referenced here until released with keepAlive false.
        public static void KeepAlive(object obj, bool keepAlive)
        {
            if (obj == null)
            {
                return;
            }

            if (keepAlive)
            {
                keptAlive.Add(obj);
            }
            else
            {
                keptAlive.Remove(obj);
            }
        }
    }

    // Progress of a long operation in count steps; shown after the delay (ms). The stand-in holds what is set.
    public sealed class ProgressTracker : IDisposable
    {
        private ProgressTracker(int count, int delay)
        {
            Count = count;
            Delay = delay;
        }

        public static ProgressTracker Create(int count, int delay) => new ProgressTracker(count, delay);

        public int Count { get; }
        public int Delay { get; }
        public bool UsePopupWindow { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public int Progress { get; set; }
        public bool IsDisposed { get; private set; }

        public void Dispose() => IsDisposed = true;
    }

    public static class WriteBlock
    {
        public static bool IsActive { get; private set; }

        /// <summary>
        /// The description is ignored in this stub: the task only runs with IsActive set to true,
        /// and the earlier value comes back even if the task throws; in SpaceClaim the task runs in
        /// a write block that the host records as an undo step named by that description.
        /// </summary>
        public static void ExecuteTask(string description, Task task)
        {
            bool outer = IsActive;
            IsActive = true;
            try
            {
                task();
            }
            finally
            {
                IsActive = outer;
            }
        }

    }

    public enum InteractionMode
    {
        Default,
        Solid,
        Sketch,
        Section,
        Gesture,
        Standard
    }
}
