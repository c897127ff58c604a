using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Addin;
using Xunit;

namespace BoostDesign.Tests
{
    /// <summary>
    /// Starts the add-in as the host does — Connect(), which ends in the licence check, then Initialize() and the
    /// host's end of start-up (the add-in's OnInitialized) — once
    /// for all tests that run behind the licence check.
    /// </summary>
    public sealed class TcAddInFixture
    {
        public TcAddInFixture()
        {
            Application = new TcApplication();
            Connected = Application.Connect();
            Application.Initialize();
            SpaceClaim.Api.V16.Application.CompleteStartup();
        }

        public TcApplication Application { get; }

        public bool Connected { get; }

        public static Command Execute(string commandName)
        {
            Command command = Command.GetCommand(commandName);
            command.Execute();
            return command;
        }

        // Runs a command that opens file dialogs; in each dialog in turn the user, once it has listed its folder, types the
        // next file name text (names in quotes where the dialog takes several) and clicks Open. A message box from a dialog
        // closes it and cancels it, so the test fails on its result instead of waiting.
        public static void ExecuteChoosingFiles(string commandName, params string[] fileNames)
        {
            int next = 0;
            bool refused = false;
            var shownTicks = new Dictionary<Form, int>();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
                {
                    shownTicks[form] = form.Visible && shownTicks.TryGetValue(form, out int ticks) ? ticks + 1 : 1;
                    Label label = Controls<Label>(form).FirstOrDefault(l => l.Text == "File name:");
                    if (!form.Visible || shownTicks[form] < 5)
                    {
                        continue;
                    }
                    if (form.GetType().Name == "MessageBoxForm")
                    {
                        refused = true;
                        form.Close();
                    }
                    else if (label != null && (refused || next == fileNames.Length))
                    {
                        Controls<Button>(form).First(b => b.Text == "Cancel").PerformClick();
                    }
                    else if (label != null)
                    {
                        Controls<ComboBox>(form).First(c => Math.Abs(c.Top - label.Top) < 15 && c.Left > label.Left).Text = fileNames[next++];
                        form.BeginInvoke(new Action(Controls<Button>(form).First(b => b.Text == "Open" || b.Text == "Save").PerformClick));
                    }
                }
            };
            timer.Start();
            Command.GetCommand(commandName).Execute();
            timer.Dispose();
        }

        private static IEnumerable<T> Controls<T>(Control parent) where T : Control =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls<Control>(c))).OfType<T>();
    }

    [CollectionDefinition("AddIn")]
    public sealed class TcAddInCollection : ICollectionFixture<TcAddInFixture>
    {
    }
}
