namespace Valdano.DradaRio.BoostDesign.DfMRules
{
    #region UsingDirectives

    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using AppFW.BaseFramework.Units;
    using Common.LoggingInterface;
    using Common.ServiceFacadeUtilityInterface.CellLibrary;
    using Common.TtngSerializerInterface;
    using CoreComponents.Interface.TaskFramework;
    using Localization;
    using Reactors;
    using Resources;
    using Services;
    using SpaceClaimInfra.DFMInfrastructure;
    using SpaceClaimInfra.GeometryFramework;
    using SystemFW.Helper;
    using SystemFW.Interface;
    using SystemFW.Resources;
    using TaskFramework;
    using TechnologyUtility;
    using ValdanoTechnologyInfra.ProcessDataModel;
    using ValdanoTechnologyInfra.ResourceInfoProviders;

    using TeReadOutValueConverter = SpaceClaimInfra.DFMInfrastructure.TeReadOutValueConverter;

    #endregion Using Directives

    /// <summary>
    /// Checks thickness of parts
    /// </summary>
    internal class TcPartThicknessRule : TcDfMTaskModel
    {
        #region Private Constants

        private const string PART_THICKNESS_PROBLEM = "DFM_Part_Thickness_Problem";
        private const string PART_THICKNESS_TASK = "DFM_Part_Thickness_Solution";

        #endregion

        #region Constructor

        public TcPartThicknessRule(TsDfMReactorData dfmReactorData)
            : base(dfmReactorData)
        {
        }

        #endregion Constructor

        #region Public Overrides

        /// <summary>
        /// Execute part thickness rule check
        /// </summary>
        /// <param name="task">The current task</param>
        public override void Execute(TiTask task)
        {
            // The cell facade comes from the server data providers; it holds the press force
            // limits this rule compares against.
            var cellFacade = SystemFW.Helper.TcUnityHelper.ResolveInterface<TiCellUtilityFacade>("DataProviders", TeConfiguration.Server);
            
            // Only execute this rule when a cell data base is selected. If no database is selected the rule cannot be executed
            if (!cellFacade.AllCellInfos().Any())
            {
                // Returns before InitializeDfMNode, so no node is opened or committed when no cell
                // database is selected.
                return;
            }

            InitializeDfMNode();

            var predefinedData = (task.AdditionalParam as TcDFMRulesParam);

            // Only execute if there is a CadPart and it has all the required data (stack thickness and so on)
            if (predefinedData != null && CadPart != null && CadPart.IsValid)
            {
                var material = CadPart.Material;

                // Check if plate is too thick for punching
                var allFeatures = new List<TcCADFeature>();
                // Both bends and forms need press force, so both take part in the maximum.
                allFeatures.AddRange(CadPart.Bends);
                allFeatures.AddRange(CadPart.Forms);
                var pressForceList = allFeatures.Select(cadFeature =>
                                TcPressForceCalculator.CalculatePressForce(material, cadFeature))
                            .ToList();

                // A part with no bends and no forms yields an empty list; Max would throw on it,
                // so the check is skipped.
                if (pressForceList.Any())
                {
                    var maxCalculatedPressForce = pressForceList.Max();

                    // Get max press force (is saved in kN, not N)
                    var maximumPressForceFromDb = GetMaximumPressForceFromDb(cellFacade); 
                    
                    // Check if there is a punch that can be used to bend the part
                    if (TcAccuracy.CompareLengths(maximumPressForceFromDb, maxCalculatedPressForce) == -1)
                    {
                        // The part is too thick for the stuff of the cell db
                        // @NOTE: the stuff can be the pressforce in general (can be to high for the machine) or that no punch is available to bend the force
                        var firstPart = predefinedData.FeatureList.OfType<TcSpaceClaimPart>().FirstOrDefault();
                        
                        // Must run before GetFailureMessage, which reads the static display
                        // strings this call fills in.
                        SetValuesInUserUnits(CadPart.GetThickness().Value, maxCalculatedPressForce, maximumPressForceFromDb);

                        var problemData = new TsDfMProblemData
                        {
                            ProblemId = PartThicknessProblem,
                            AffectedFeatures = new List<TiSerializable> { firstPart },
                            FailureMessage = GetFailureMessage(DFMResource.PartThicknessFailureMsg),
                            DisplayNameParams = new List<string> { Thickness, MaxPressForceInDb },
                            Readouts = AddDisplayReadOuts(DFMResource.DFM_RULE_DISPLAYTEXT_THICKNESS, ThicknessInMm.ToString(CultureInfo.InvariantCulture), TeReadOutValueConverter.MillimeterToUserDefinedUnit)
                        };

                        HandleProblem(problemData);
                    }
                }
            }

            CommitNode();
        }

        internal override string GetFailureMessage(string message)
        {
            // Placeholder order is {0} calculated force, {1} thickness, {2} database limit; the
            // resource string must match.
            return string.Format(CultureInfo.CurrentCulture, message, CalculatedPressForce, Thickness, MaxPressForceInDb);
        }

        #region TaskIds

        public override TcTaskTypeIdentification SolutionId
        {
            get
            {
                return new TcTaskTypeIdentification(PART_THICKNESS_TASK);
            }
        }

        public override IEnumerable<TcTaskTypeIdentification> ProblemIds
        {
            get
            {
                return new List<TcTaskTypeIdentification> { PartThicknessProblem };
            }
        }

        #endregion

        #endregion Public Overrides

        #region Pivate Methods

        /// <summary>
        /// Get maximum press force from db (value is saved in KN, so it needs to be multiplied by 1000)
        /// </summary>
        /// <returns>Max press force in kN</returns>
        private static double GetMaximumPressForceFromDb(TiCellUtilityFacade cellFacade)
        {
            // The returned value is in kN, matching the unit of the calculated press forces it is
            // compared with.
            return cellFacade.MaxBendMachinePressFource.ToKiloNewton();
        }

        /// <summary>
        /// Set the values which are displayed on the solution view, converted in the user selected unit
        /// </summary>
        /// <param name="thickness">The thickness value in mm</param>
        /// <param name="maxCalculatedPressForce">The calculated max PressForce value in kN</param>
        /// <param name="maximumPressForceFromDb">The max press force from DB in kN</param>
        private static void SetValuesInUserUnits(double thickness, double maxCalculatedPressForce, double maximumPressForceFromDb)
        {
            var lengthThickness = new TcLength(thickness);

            ThicknessInMm = lengthThickness.ValueMM;

            Thickness = lengthThickness.ConvertToUserUnit();
           
            // Forces arrive in kN and are multiplied by 1000 to give newtons for TcForce. Example:
            // 120 kN becomes 120000 N before conversion to the user unit.
            CalculatedPressForce = new TcForce(maxCalculatedPressForce * 1000).ConvertToUserUnit();
            MaxPressForceInDb = new TcForce(maximumPressForceFromDb * 1000).ConvertToUserUnit();
        }

        #region TaskIds

        private static TcTaskTypeIdentification PartThicknessProblem
        {
            get
            {
                return new TcTaskTypeIdentification(PART_THICKNESS_PROBLEM);
            }
        }

        #endregion

        #endregion Private Methods

        #region Private Properties

        /// <summary>
        /// These display values are static and thus shared by all instances of the rule; each
        /// Execute overwrites them.
        /// </summary>
        private static string Thickness { get; set; }

        private static double ThicknessInMm { get; set; }

        private static string MaxPressForceInDb { get; set; }

        private static string CalculatedPressForce { get; set; }

        #endregion
    }
}
