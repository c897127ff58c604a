/*
 * Starts an external process. Its executable path and its server argument both come from the
 * "DataProviders" settings resolved for the active configuration. Each step is guarded. A missing
 * path setting, a path with no file behind it, or a missing "DradaRioServer" entry ends the
 * command silently without starting anything. OnUpdate is empty, so the command's enabled and
 * checked state is never changed here.
 */
using System.Diagnostics;
using System.IO;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.Common.InfrastructureInterface.Settings;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.SystemFW.Interface;

namespace Valdano.DradaRio.BoostDesign.Commands.ExportPunchFormProfile
{
    /// <summary>
    /// class for TcOpenDataManagerDesignCommand
    /// </summary>
    public class TcOpenDataManagerDesignCommand : CommandCapsule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TcOpenDataManagerDesignCommand"/> class.
        /// </summary>
        public TcOpenDataManagerDesignCommand()
            : base("OpenDataManagerDesignCmd")
        {
        }

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="context">The context.</param>
        /// <param name="buttonRect">The button rect.</param>
        protected override void OnExecute(Command command, ExecutionContext context, System.Drawing.Rectangle buttonRect)
        {
            var tiSettings = TcUnityHelper.ResolveInterface<TiSettings>("DataProviders",
                TeConfiguration.Active);

            string dataManagerDesignPath;

            // The executable path is read from section "Processes", key "DataManagerDesign".
            if (tiSettings.TryGet("Processes", "DataManagerDesign", out dataManagerDesignPath))
            {
                if (File.Exists(dataManagerDesignPath))
                {
                    string dataManagerArguments;

                    if (tiSettings.TryGet("ServiceConnections", "DradaRioServer", out dataManagerArguments))
                    {
                        var localizationManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiLocalizationManager>();
                        // The values are inserted as they are, without quoting. For example, UI
                        // culture "de-DE" and server value S give "/UICulture=de-DE
                        // -ServiceConnections.DradaRioServer=S /UIUnits=" followed by the unit
                        // system.
                        var parameters = $"/UICulture={localizationManager.CurrentUICulture.Name} -ServiceConnections.DradaRioServer={dataManagerArguments} /UIUnits={localizationManager.UiUnitSystem}";

                        // With UseShellExecute false, the path is run directly as an executable
                        // rather than through a shell file association.
                        var psi = new ProcessStartInfo(dataManagerDesignPath, parameters)
                                      {
                                          UseShellExecute = false
                                      };

                        // The started process is neither kept nor awaited, so the command returns
                        // as soon as the launch call returns.
                        Process.Start(psi);
                    }
                }
            }
        }
        
        /// <summary>
        /// Updates the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        protected override void OnUpdate(Command command)
        {
        }
    }
}
