/*
 * View model for picking punch tools: it loads the cut tool lists and the tools, names the lists
 * for a selector, and recomputes a filtered tool list each time FilteredTools is read. When either
 * the lists or the tools are not passed in, both missing pieces are read from one cache built from
 * a data provider facade. Every filter setter raises a change notice for FilteredTools, so a bound
 * view asks for the list again. GetFilteredTools narrows the result in a fixed order: selected
 * list, lock state, tool type, sheet thickness, then search text.
 */
using Valdano.DradaRio.MVVM;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.Common.CommonConstants;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;
using Valdano.DradaRio.DesignInfrastructure;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.SystemFW.Interface;
using Valdano.DradaRio.SystemFW.Units;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.PunchTools
{
    public class TcPunchToolViewModel : TcBaseObservableEntity
    {
        public TcPunchToolViewModel(TcPunchToolDrawingPath folder)
            : this(null, null, folder)
        {
        }

        public TcPunchToolViewModel(IEnumerable<TiCutToolList> toolLists, IEnumerable<TcSinglePunchToolViewModel> allTools, TcPunchToolDrawingPath folder)
        {
            // The cache stays null when both collections are supplied; the ?? operators below then
            // never call ReadToolLists or ReadAllTools, so the null cache is never used.
            TiCutToolCache cache = null;
            if (toolLists == null || allTools == null)
            {
                TiCutToolUtilityFacade dataProvider = TcUnityHelper.ResolveInterface<TiCutToolUtilityFacade>("DataProviders", TeConfiguration.UserApplication);
                cache = TcCutToolCacheBuilder.Cache(dataProvider);
            }

            mAllCutToolLists = toolLists ?? ReadToolLists(cache);
            mPunchToolDrawingPath = folder;

            // The "All" entry is inserted first, so ElementAt(0) below always selects it and the
            // initial filter starts from every tool.
            List<string> listItems = new List<string> { Resources.CadViewResources.PunchTool_All };
            listItems.AddRange(mAllCutToolLists.Select(t => t.Name));

            mToolLists = listItems;

            mSelectedToolList = mToolLists.ElementAt(0);
            // Copied into a new list so the caller's collection is enumerated only once, here.
            mAllTools = new List<TcSinglePunchToolViewModel>(allTools ?? ReadAllTools(mPunchToolDrawingPath, cache));
        }

        /// <summary>
        /// Wraps each tool in the cache in a view model that shares the given drawing folder; the
        /// cache must not be null.
        /// </summary>
        public static IEnumerable<TcSinglePunchToolViewModel> ReadAllTools(TcPunchToolDrawingPath folder, TiCutToolCache cache)
        {
            IEnumerable<TiCutTool> cutTools = cache.GetAllCutTools();
            List<TcSinglePunchToolViewModel> list = new List<TcSinglePunchToolViewModel>();

            list.AddRange(cutTools.Select(tool => new TcSinglePunchToolViewModel(tool, folder)));

            return list;
        }

        public static IEnumerable<TiCutToolList> ReadToolLists(TiCutToolCache cache)
        {
            return cache.GetAllCutToolLists();
        }

        public List<TcSinglePunchToolViewModel> GetFilteredTools()
        {
            List<TcSinglePunchToolViewModel> resultList = new List<TcSinglePunchToolViewModel>();

            // "All" reuses the tool view models built at construction. A named list instead builds
            // fresh view models from its metric tools on every call.
            if (SelectedToolList.Equals(Resources.CadViewResources.PunchTool_All))
            {
                resultList.AddRange(mAllTools);
            }
            else
            {
                TiCutToolList cutToolList = mAllCutToolLists.FirstOrDefault(tl => tl.Name.Equals(SelectedToolList));

                if (cutToolList != null)
                {
                    List<TiCutTool> cutTools = cutToolList.GetTools(TeUnitSystem.Metric, false).ToList();
                    resultList.AddRange(cutTools.Select(tool => new TcSinglePunchToolViewModel(tool, mPunchToolDrawingPath)));
                }
            }

            // Locked must equal FilterLockedTools exactly, so false shows only unlocked tools and
            // true shows only locked ones.
            resultList = resultList.Where(t => t.Locked == FilterLockedTools).ToList();

            // Oblong matches both oblong kinds. MLine keeps every type unless
            // RestrictToSingleStrokeTools drops the processing-only set. Any other type needs an
            // exact match.
            if (SelectedToolType == TeCutToolType.Oblong)
            {
                resultList = resultList.Where(t => MOblongTypes.Contains(t.ToolType)).ToList();
            }
            else if (SelectedToolType == TeCutToolType.MLine)
            {
                if (RestrictToSingleStrokeTools)
                {
                    resultList = resultList.Where(t => !MLineProcessingOnlyTypes.Contains(t.ToolType)).ToList();
                }
            }
            else
            {
                resultList = resultList.Where(t => t.ToolType == SelectedToolType).ToList();
            }

            if (FilterBySheetThickness)
            {
                double thickness = GetPartThickness();
                // Range check with a 1e-7 tolerance on both ends, e.g. thickness 2.0 keeps a tool
                // with MinThickness 2.00000005 because 2.0000001 >= 2.00000005. With no part the
                // thickness is 0, so only tools with MinThickness up to 1e-7 pass.
                resultList = resultList.Where(ti => thickness + 1.0E-07 >= ti.MinThickness && thickness - 1.0E-07 <= ti.MaxThickness).ToList();
            }

            // Null or empty text skips this step; otherwise the match is a case-insensitive
            // substring test under the current culture.
            if (!string.IsNullOrEmpty(FilterText))
            {
                resultList = resultList.Where(punchToolInfo =>
                    punchToolInfo.SearchText.IndexOf(FilterText, 0, StringComparison.CurrentCultureIgnoreCase) >= 0).ToList();
            }

            return resultList;
        }

        /// <summary>
        /// Not cached: each read runs the whole filter and returns a new list.
        /// </summary>
        public List<TcSinglePunchToolViewModel> FilteredTools
        {
            get
            {
                return GetFilteredTools();
            }
        }

        public Image SelectedToolTypeImage { get; set; }

        public TeCutToolType SelectedToolType
        {
            get
            {
                return mToolType;
            }

            set
            {
                mToolType = value;

                OnPropertyChanged("SelectedToolType");
                OnPropertyChanged("FilteredTools");
            }
        }

        public bool RestrictToSingleStrokeTools
        {
            get
            {
                return mRestrictToSingleStrokeTools;
            }

            set
            {
                mRestrictToSingleStrokeTools = value;

                OnPropertyChanged("RestrictToSingleStrokeTools");
                OnPropertyChanged("FilteredTools");
            }
        }

        public string FilterText
        {
            get
            {
                return mFilterText;
            }

            set
            {
                string oldStringValue = mFilterText;
                mFilterText = value;
                OnPropertyChanged("FilterText");

                // FilteredTools is announced only when the text changed other than in letter case,
                // e.g. "abc" to "ABC" sends no notice, because the search is case-insensitive
                // anyway. FilterText itself is always announced.
                if (mFilterText != null ? !mFilterText.Equals(oldStringValue, StringComparison.InvariantCultureIgnoreCase) : oldStringValue != null)
                {
                    OnPropertyChanged("FilteredTools");
                }
            }
        }

        public bool FilterBySheetThickness
        {
            get
            {
                return mFilterBySheetThickness;
            }

            set
            {
                mFilterBySheetThickness = value;

                OnPropertyChanged("FilterBySheetThickness");
                OnPropertyChanged("FilteredTools");
            }
        }

        public bool SheetThicknessApplicable
        {
            get
            {
                // True only when a data session manager is registered, which GetPartThickness
                // needs to resolve.
                return TcComponentRegistry.Instance.TryGetRegisteredComponent<TiDataSessionManager>(out _);
            }
        }

        public bool FilterLockedTools
        {
            get
            {
                return mFilterLockedTools;
            }

            set
            {
                mFilterLockedTools = value;

                OnPropertyChanged("FilterLockedTools");
                OnPropertyChanged("FilteredTools");
            }
        }

        public IEnumerable<string> ToolList
        {
            get
            {
                return mToolLists;
            }
        }

        public string SelectedToolList
        {
            get
            {
                return mSelectedToolList;
            }

            set
            {
                mSelectedToolList = value;

                OnPropertyChanged("FilteredTools");
                OnPropertyChanged("SelectedToolList");
            }
        }

        private double GetPartThickness()
        {
            double thickness = 0;
            // Yields 0 when there is no current data session or the scope holds no CAD part.
            TcCADPart part = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession?.DataScope.GetPDMObject<TcCADPart>();
            if (part != null)
            {
                thickness = part.GetThickness().Value;
            }

            return thickness;
        }

        private readonly List<TcSinglePunchToolViewModel> mAllTools;
        private TeCutToolType mToolType;
        private readonly IEnumerable<string> mToolLists;
        private readonly IEnumerable<TiCutToolList> mAllCutToolLists;

        private string mSelectedToolList;
        private bool mFilterBySheetThickness;
        private string mFilterText;
        private bool mFilterLockedTools;

        private readonly TcPunchToolDrawingPath mPunchToolDrawingPath;

        private bool mRestrictToSingleStrokeTools;

        /// <summary>
        /// Tool types dropped from the MLine selection when RestrictToSingleStrokeTools is set.
        /// </summary>
        private static readonly SortedSet<TeCutToolType> MLineProcessingOnlyTypes = new SortedSet<TeCutToolType>
        {
            TeCutToolType.LoadSensing,
            TeCutToolType.OpeningTool,
            TeCutToolType.CheckingTool,
            TeCutToolType.KissTool,
            TeCutToolType.InnerPlungeAndCheckPlunge,
            TeCutToolType.NotchSmash,
            TeCutToolType.CounterStamp,
            TeCutToolType.TurnTool,
            TeCutToolType.CheckingAndCompensationPlunge,
            TeCutToolType.DownsetTool,
            TeCutToolType.JogShutterTool,
            TeCutToolType.NibblingTool,
            TeCutToolType.ThreadFormingTool,
            TeCutToolType.MarkingTool,
            TeCutToolType.EmbossingTool
        };

        /// <summary>
        /// Types shown when Oblong is the selected tool type.
        /// </summary>
        private static readonly SortedSet<TeCutToolType> MOblongTypes = new SortedSet<TeCutToolType>
        {
            TeCutToolType.Oblong,
            TeCutToolType.CircularOblong
        };
    }
}
