using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.ToolLibrary;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

namespace Valdano.DradaRio.BoostDesign.Utilities
{
    /// <summary>
    /// Tool type related helper functions
    /// </summary>
    public static class TcToolTypeHelper
    {
        /// <summary>
        /// Calculates the default bend tooling.
        /// </summary>
        /// <param name="upperToolType">The selected punch.</param>
        /// <param name="lowerToolType">The selected die.</param>
        /// <param name="bendToolProvider">The active bend tool provider.</param>
        public static void CalculateAndUpdateDefaultBendTooling(string upperToolType, string lowerToolType, TiBendTechnologyProvider bendToolProvider)
        {
            // Bend tooling is updated before joggle height; each is skipped on its own when its
            // values are missing or zero.
            UpdateDefaultBendTooling(bendToolProvider, lowerToolType, upperToolType);
            UpdateDefaultJoggleHeight(bendToolProvider, upperToolType);
        }

        /// <summary>
        /// Retrieves the tool type names.
        /// </summary>
        /// <param name="tools">The tools used for querying tool type names.</param>
        /// <returns>List of tool type names.</returns>
        public static IList<string> RetrieveToolTypeNames(IEnumerable<TiLightWeightBendTool> tools)
        {
            List<string> toolTypeNames = new List<string>();
            // Duplicate tool names are dropped and the first-seen order is kept; the check against
            // the growing list is quadratic in the number of tools.
            foreach (string toolName in tools.Select(bendTool => bendTool.Name).Where(toolName => !toolTypeNames.Contains(toolName)))
            {
                toolTypeNames.Add(toolName);
            }

            return toolTypeNames;
        }

        /// <summary>
        /// Updates the default bend tooling.
        /// </summary>
        /// <param name="bendToolProvider">The active bend tool provider.</param>
        /// <param name="lowerToolType">The selected die type.</param>
        /// <param name="upperToolType">The selected punch type.</param>
        private static void UpdateDefaultBendTooling(TiBendTechnologyProvider bendToolProvider, string lowerToolType, string upperToolType)
        {
            Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.UnitLibrary.TiLength dieWith = bendToolProvider.GetDieWidthByToolType(lowerToolType);
            Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.UnitLibrary.TiLength bendRadius = bendToolProvider.GetPunchToolRadiusByToolType(upperToolType);
            // Both die width and punch radius must be present and non-zero, otherwise the default
            // options are left unchanged.
            if (dieWith != null && TcAccuracy.EqualLengths(dieWith.ToMeter(), 0) == false && bendRadius != null && TcAccuracy.EqualLengths(bendRadius.ToMeter(), 0) == false)
            {
                // Values are passed on in meters.
                double dieWidth = dieWith.ToMeter();
                double bendRadiusValue = bendRadius.ToMeter();
                TcComponentRegistry.Instance.GetRegisteredComponent<TiSpaceClaimOptionsUpdater>().UpdateDefaultBendTooling(dieWidth, bendRadiusValue);
            }
        }

        /// <summary>
        /// Updates the default jogle height.
        /// </summary>
        /// <param name="bendToolProvider">The active bend tool provider.</param>
        /// <param name="upperToolType">The selected punch type.</param>
        private static void UpdateDefaultJoggleHeight(TiBendTechnologyProvider bendToolProvider, string upperToolType)
        {
            Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.UnitLibrary.TiLength joggleHeight = bendToolProvider.GetJoggleHeight(upperToolType);
            if (joggleHeight != null)
            {
                double jogHeight = joggleHeight.ToMeter();
                // A zero joggle height is ignored so that the existing default is kept.
                if (TcAccuracy.IsLengthZero(jogHeight) == false)
                {
                    TcComponentRegistry.Instance.GetRegisteredComponent<TiSpaceClaimOptionsUpdater>().UpdateDefaultJoggleHeight(jogHeight);
                }
            }
        }
    }
}
