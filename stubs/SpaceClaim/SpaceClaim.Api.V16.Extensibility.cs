// Stand-in for the CAD host's API (SpaceClaim.Api.V16.Extensibility): a plain stand-in, not a modeler; it holds only the members the add-in calls.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace SpaceClaim.Api.V16.Extensibility
{
    public interface IExtensibility
    {
        bool Connect();
        void Disconnect();
    }

    public interface ICommandExtensibility
    {
        void Initialize();
    }

    public interface IRibbonExtensibility
    {
        string GetCustomUI();
    }

    public abstract class AddIn
    {
        private static readonly List<AddIn> loaded = new List<AddIn>();

        protected AddIn()
        {
            loaded.Add(this);
        }

        public static IEnumerable<AddIn> LoadedAddIns => loaded.ToList();
        public bool IsInitialized { get; private set; }
        internal void Initialized() => OnInitialized();
        internal bool SetDefaultTool() => OnSetDefaultTool();

        protected virtual void OnInitialized() => IsInitialized = true;

        // True when the add-in chose the default tool itself.
        protected virtual bool OnSetDefaultTool() => false;
    }

    public abstract class CommandCapsule
    {
        protected CommandCapsule(string name)
            : this(name, null, null, null)
        {
        }

        protected CommandCapsule(string name, string text)
            : this(name, text, null, null)
        {
        }

        protected CommandCapsule(string name, string text, Image image, string hint)
        {
            Name = name;
            Text = text;
            Image = image;
            Hint = hint;
        }

        public string Name { get; }
        public string Text { get; }
        public Image Image { get; }
        public string Hint { get; }
        public Command Command { get; private set; }

        // Creates the named command, registers it with the host and binds it to this capsule.
        public Command Initialize()
        {
            Command command = Command.Create(Name);
            command.Capsule = this;
            if (Text != null)
            {
                command.Text = Text;
            }

            if (Image != null)
            {
                command.Image = Image;
            }

            if (Hint != null)
            {
                command.Hint = Hint;
            }

            Command = command;
            OnInitialize(command);
            return command;
        }

        internal void Update(Command command) => OnUpdate(command);
        internal void Execute(Command command, ExecutionContext context, Rectangle buttonRect) => OnExecute(command, context, buttonRect);

        protected virtual void OnInitialize(Command command)
        {
        }

        protected virtual void OnUpdate(Command command)
        {
        }

        protected virtual void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
        }
    }
}
