/*
 * Checks the state the add-in is in once the shared fixture has started it. The fixture reports it
 * is not connected, yet the component registry already holds its application and a settings
 * manager. Commands carry their text, hint and image from the resources and appear in the custom
 * UI XML. A culture change rewrites command texts. All three tests read the one fixture injected
 * through the "AddIn" collection rather than starting the add-in themselves.
 */
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.BoostDesign.Addin;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.SystemFW;
using Xunit;

namespace BoostDesign.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection share one fixture instance and never run in parallel with
    /// each other.
    /// </summary>
    [Collection("AddIn")]
    public class StartTests
    {
        private readonly TcAddInFixture mAddIn;

        public StartTests(TcAddInFixture addIn)
        {
            mAddIn = addIn;
        }

        [Fact]
        public void ConnectSetsUpTheRegistryAndTheLicenceCheckRefuses()
        {
            Assert.False(mAddIn.Connected);
            // Same, not Equal: the registry must hand back the very application object the fixture
            // holds.
            Assert.Same(mAddIn.Application, TcComponentRegistry.Instance.GetRegisteredComponent<TcApplication>());
            Assert.NotNull(TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>());
        }

        [Fact]
        public void InitializeRegistersTheCommandsWithTheirResources()
        {
            Command command = Command.GetCommand("DFMAnlayserCommand");
            Assert.Equal(BoostDesignCommands.ResourceManager.GetString("DFMAnlayserCommand_Text"), command.Text);
            Assert.Equal(BoostDesignCommands.ResourceManager.GetString("DFMAnlayserCommand_ToolTip"), command.Hint);
            Assert.NotNull(command.Image);
            Assert.Contains("DFMAnlayserCommand", mAddIn.Application.GetCustomUI());
            // The 2D template starts from its file command, a button of the TwoD group.
            Assert.Contains("SelectVlgFileCmd", XElement.Parse(mAddIn.Application.GetCustomUI()).Descendants("group")
                .Single(g => (string)g.Attribute("id") == "TwoD").Elements("button").Select(b => (string)b.Attribute("command")));

            // This command is registered but expected to be both hidden and disabled.
            Command foldFromFlat = Command.GetCommand("SmtFoldFromFlat");
            Assert.False(foldFromFlat.IsVisible);
            Assert.False(foldFromFlat.IsEnabled);
        }

        [Fact]
        public void CultureChangeReadsTheCommandTextsAgain()
        {
            Command command = Command.GetCommand("PunchCmd");
            // Overwriting the text first means the assert can pass only if the culture change read
            // the text from the resources again.
            command.Text = "changed";
            Options.Culture = CultureInfo.InvariantCulture;
            Assert.Equal(BoostDesignCommands.ResourceManager.GetString("PunchCmd_Text"), command.Text);
        }
    }
}
