// Replacement for the maker's platform (Valdano.DradaRio.AppFW.BaseFramework.Command): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using ScCommand = SpaceClaim.Api.V16.Command;

namespace Valdano.DradaRio.AppFW.BaseFramework.Command
{
    public interface TiCommand
    {
        string Name { get; }

        bool Visible { get; set; }

        bool IsEnabled { get; set; }

        bool Checked { get; set; }

        void Execute();

        void SetFixedComboboxState(IList<string> items, int selectedIndex);
    }

    /// <summary>A platform command over the host command of the same name.</summary>
    public class TcCommand : TiCommand
    {
        public TcCommand(ScCommand command)
        {
            HostCommand = command;
        }

        public ScCommand HostCommand { get; }

        public string Name => HostCommand.Name;

        public bool Visible
        {
            get => HostCommand.IsVisible;
            set => HostCommand.IsVisible = value;
        }

        public bool IsEnabled
        {
            get => HostCommand.IsEnabled;
            set => HostCommand.IsEnabled = value;
        }

        public bool Checked
        {
            get => HostCommand.IsChecked;
            set => HostCommand.IsChecked = value;
        }

        public void Execute() => HostCommand.Execute();

        public void SetFixedComboboxState(IList<string> items, int selectedIndex) => HostCommand.ControlState = ComboBoxState.CreateFixed(items, selectedIndex);
    }

    public interface TiCommandManager
    {
        IEnumerable<TiCommand> Commands { get; }

        void RegisterAllCommands();

        TiCommand GetCommandByName(string name);

        void ExecuteTask(string name, Action task);

        void ExecuteTask(string name, TdCommandTask task);
    }

    /// <summary>Keeps one platform command per host command asked for; tasks run inside a host write block.</summary>
    public class TcCommandManager : TiCommandManager
    {
        private readonly Dictionary<string, TcCommand> mCommands = new Dictionary<string, TcCommand>();

        public IEnumerable<TiCommand> Commands => mCommands.Values.Where(c => !c.HostCommand.IsDeleted).ToList();

        public bool IsRegistered { get; private set; }

        /// <summary>From now on the host's executed commands are known to the manager too.</summary>
        public void RegisterAllCommands()
        {
            if (!IsRegistered)
            {
                ScCommand.CommandExecuted += (sender, e) => Register(e.Subject);
                RegisterToolFilterCommand();
                IsRegistered = true;
            }
        }

        // The platform's SheetMetal entry ToolFilterLabelCommand: checked while tool filtering is on (setting
        // "Bend.ToolingPlan.EnableToolFiltering"); executing it switches the filtering off.
        private static void RegisterToolFilterCommand()
        {
            const string setting = "Bend.ToolingPlan.EnableToolFiltering";
            var settings = Valdano.DradaRio.SystemFW.TcComponentRegistry.Instance.GetRegisteredComponent<ApplicationSettings.TiApplicationSettingsManager>();
            var command = ScCommand.Create("ToolFilterLabelCommand");
            command.Updating += (sender, e) => command.IsChecked = settings.GetValue<bool>(setting);
            command.Executed += (sender, e) =>
            {
                settings.SetValue(setting, false);
                command.Update();
            };
        }

        public TiCommand GetCommandByName(string name) => string.IsNullOrEmpty(name) ? null : Register(ScCommand.GetCommand(name));

        public void ExecuteTask(string name, Action task) => WriteBlock.ExecuteTask(name, () => task());

        public void ExecuteTask(string name, TdCommandTask task) => ExecuteTask(name, task.Action);

        private TcCommand Register(ScCommand command)
        {
            if (command == null)
            {
                return null;
            }

            if (!mCommands.TryGetValue(command.Name, out var known) || known.HostCommand != command)
            {
                known = new TcCommand(command);
                mCommands[command.Name] = known;
            }

            return known;
        }
    }

    /// <summary>A context menu: groups of commands; the object commands are the groups the platform put first.</summary>
    public class TcContextMenu
    {
        public IList<IList<TiCommand>> Groups { get; } = new List<IList<TiCommand>>();

        public IList<TiCommand> ObjectCommands { get; } = new List<TiCommand>();

        public void AddGroup(IEnumerable<TiCommand> commands) => Groups.Add(commands.Where(c => c != null).ToList());

        public void RemoveObjectCommands() => ObjectCommands.Clear();
    }
}
