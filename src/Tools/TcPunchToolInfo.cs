/*
 * Wraps a cut tool and a drawing path in a read-only view. Each property reads the current value
 * from the cut tool on every call. PreviewImagePath is the one exception that goes further,
 * passing the tool's stored preview path through the drawing path's GetPath.
 */
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;

namespace Valdano.DradaRio.BoostDesign.Tools
{
	public class TcPunchToolInfo
	{
		private TiCutTool mCutTool;
		private TcPunchToolDrawingPath mDrawingPath;

		/// <summary>
		/// Neither argument is checked here: a null cut tool surfaces only when a property is read,
		/// and a null drawing path only when PreviewImagePath is read.
		/// </summary>
		public TcPunchToolInfo(TiCutTool cutTool, TcPunchToolDrawingPath drawingPath)
		{
			this.mCutTool = cutTool;
			this.mDrawingPath = drawingPath;
		}

		public string ToolId
		{
			get
			{
				return mCutTool.Id;
			}
		}

		public string Description
		{
			get
			{
				return mCutTool.Name;
			}
		}

		public TeCutToolType ToolType
		{
			get
			{
				return mCutTool.CutToolType;
			}
		}

		public string PreviewImagePath
		{
			get
			{
				return mDrawingPath.GetPath(mCutTool.PreviewImagePath);
			}
		}

		public bool IsToolDrawingUsable
		{
			get
			{
				return mCutTool.IsDrawingUsable;
			}
		}

		public double ToolParametersValue1
		{
			get
			{
				return mCutTool.ToolParametersValue1;
			}
		}

		public double ToolParametersValue2
		{
			get
			{
				return mCutTool.ToolParametersValue2;
			}
		}

		public double ToolParametersValue3
		{
			get
			{
				return mCutTool.ToolParametersValue3;
			}
		}

		public double ToolParametersValue4
		{
			get
			{
				return mCutTool.ToolParametersValue4;
			}
		}

		public double ToolParametersValue5
		{
			get
			{
				return mCutTool.ToolParametersValue5;
			}
		}

		public double ToolParametersValue6
		{
			get
			{
				return mCutTool.ToolParametersValue6;
			}
		}
	}
}
