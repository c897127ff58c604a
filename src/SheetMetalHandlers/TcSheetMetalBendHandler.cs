using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;

namespace Valdano.DradaRio.BoostDesign.SheetMetalHandlers
{
    using System;
    using SpaceClaim.Api.V16;
    using Valdano.DradaRio.Common.Infrastructure.Logging;
    using Valdano.DradaRio.SystemFW.Helper;

    /// <summary>
    /// Adds SheetMetalBendHandler implementation that knows Bend methods
    /// to identify bend semantics
    /// </summary>
    public class TcSheetMetalBendHandler : SheetMetalBendHandler
    {
        /// <summary>
        /// Contains implementations that happens after the creation of bend on the sheetmetal part
        /// and sets the tool types for each bend per default CAD preferences
        /// </summary>
        /// <param name="bend">Spaceclaim bend data</param>
        /// <param name="reference">Spaceclaim iDoc object</param>
        public override void BendCreated(IBend bend, IDocObject reference)
        {
            try
            {
                TiDocumentManager docManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();
                var document = docManager.ActiveDocument;

                // Hem and joggle bends are skipped, and with no open document there is no data
                // session to read defaults from.
                if (document != null && bend != null && IsValidBend(bend))
                {
                    // The work runs as a named kernel command, and the attributes are written
                    // inside it.
                    TcKernel.Execute(@"SetDefaultToolTypes", new TdCommandTask(() =>
                    {
                        var dataSessionManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>();
                        // The as cast gives null if the session is not a default tool type
                        // provider, and the next line then throws inside the command.
                        var defaultTooltypeService = dataSessionManager.GetDataSession(document.Uri, default(TeTechnologyContext)) as TiDefaultTooltypeProvider;

                        // set the default tool type for the new bend
                        AssignToolTypeAttributes(bend, defaultTooltypeService.DefaultUpperToolType, "UPPER_TOOL_TYPE");
                        AssignToolTypeAttributes(bend, defaultTooltypeService.DefaultLowerToolType, "LOWER_TOOL_TYPE");
                    }));
                }
            }
            catch (Exception ex)
            {
                // Failures are reported only as an info message, so bend creation itself never
                // fails because of default tool types.
                TcMessageUtility.ReportStatus(ex.Message, Common.Infrastructure.Logging.TeMessageType.INFO_MESSAGE);
            }
        }

        /// <summary>
        /// Serializes the tool type to SC attribute.
        /// </summary>
        /// <param name="bend">Spaceclaim bend data</param>
        /// <param name="defaultValue">Default tool value</param>
        /// <param name="attributeName">The attribute name to be created.</param>
        private static void AssignToolTypeAttributes(IBend bend, string defaultValue, string attributeName)
        {
            //To serialize tool type to SC attribute
            if (defaultValue == CADViewModelResource.UPPER_LOWER_TOOLTYPE_NONE || defaultValue == CADViewModelResource.UPPER_LOWER_TOOLTYPE_AUTO)
            {
                // The none and auto values are stored by removing the attribute, so a bend without
                // the attribute means no fixed tool.
                bend.Master.RemoveTextAttribute(attributeName);
            }
            else if (defaultValue != null)
            {
                // A null default leaves any existing attribute unchanged.
                bend.Master.SetTextAttribute(attributeName, defaultValue);
            }
        }

        /// <summary>
        /// Determines whether [is valid bend] [the specified bend].
        /// </summary>
        /// <param name="bend">The bend.</param>
        private static bool IsValidBend(IBend bend)
        {
            if ((bend.Master is HemBend) || (bend.Master is JoggleBend))
            {
                return false;
            }

            return true;
        }
    }
}
