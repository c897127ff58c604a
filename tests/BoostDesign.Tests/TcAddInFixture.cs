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
    }

    [CollectionDefinition("AddIn")]
    public sealed class TcAddInCollection : ICollectionFixture<TcAddInFixture>
    {
    }
}
