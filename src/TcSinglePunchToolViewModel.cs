/*
 * Wraps a cut tool for display, exposing its fields, localized type, converted dimensions, a
 * combined search string and a resolved preview image path.
 */
using System.Text;
using Valdano.DradaRio.BoostDesign.PunchTools;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;

namespace Valdano.DradaRio.BoostDesign
{
    public class TcSinglePunchToolViewModel
    {
        private TcPunchToolDrawingPath mPunchToolDrawingPath;

        private readonly TiCutTool mTool;

        public TcSinglePunchToolViewModel(TiCutTool tool, TcPunchToolDrawingPath path)
        {
            mTool = tool;
            mPunchToolDrawingPath = path;

            // The resource key is the enum name of the tool type.
            LocalisedType = CadViewResources.ResourceManager.GetString(tool.CutToolType.ToString());

            TcDimensionConverter converter = new TcDimensionConverter();

            // The same converter handles both values; the boolean argument is false for the first
            // dimension and true for the second.
            Dim1 = converter.Convert(tool.ToolParametersValue1, tool.CutToolType, false);
            Dim2 = converter.Convert(tool.ToolParametersValue2, tool.CutToolType, true);

            var stringBuilder = new StringBuilder();

            // Parts are joined without separators, so T1, Round, 10, 5 and Circle give
            // "T1Round105Circle". SearchText is built once here and does not follow later changes
            // to Dim1, Dim2 or LocalisedType.
            stringBuilder
                .Append(ToolId)
                .Append(Description)
                .Append(Dim1)
                .Append(Dim2)
                .Append(LocalisedType);

            SearchText = stringBuilder.ToString();
        }

        public string ToolId => mTool.Id;

        public string Description => mTool.Name;

        public string LocalisedType { get; set; }

        public string Dim1 { get; set; }

        public string Dim2 { get; set; }

        public double MinThickness => mTool.MinThickness;

        public double MaxThickness => mTool.MaxThickness;

        public bool Locked => mTool.Locked;

        public TeCutToolType ToolType => mTool.CutToolType;

        public string SearchText { get; set; }

        public TiCutTool CutTool => mTool;

        /// <summary>
        /// Null when no path helper was supplied.
        /// </summary>
        public string PreviewImagePath => mPunchToolDrawingPath?.GetPath(mTool.PreviewImagePath);
    }
}
