/*
 * Describes an upper and lower bend tool pair. For each side it holds the single tool, the
 * candidate tools, the type and category names, the error state and the technology provider. Every
 * property is independently settable and stays null or default until assigned.
 */
using System.Collections.Generic;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.ToolLibrary;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

namespace Valdano.DradaRio.BoostDesign
{
    public struct TsToolTypePair
    {
        public TiLightWeightBendTool UpperToolType { get; set; }

        public TiLightWeightBendTool LowerToolType { get; set; }

        /// <summary>
        /// Nothing here checks that UpperToolType is one of UpperToolTypes, or that the names match
        /// the chosen tools.
        /// </summary>
        public IEnumerable<TiLightWeightBendTool> UpperToolTypes { get; set; }

        public IEnumerable<TiLightWeightBendTool> LowerToolTypes { get; set; }

        public string UpperToolTypeName { get; set; }

        public string UpperToolCategoryName { get; set; }

        public string LowerToolTypeName { get; set; }

        public string LowerToolCategoryName { get; set; }

        public TeToolTypeErrorState UpperToolErrorState { get; set; }
        public TeToolTypeErrorState LowerToolErrorState { get; set; }

        public TiBendTechnologyProvider UpperToolTypeProvider { get; set; }
        public TiBendTechnologyProvider LowerToolTypeProvider { get; set; }
    }
}
