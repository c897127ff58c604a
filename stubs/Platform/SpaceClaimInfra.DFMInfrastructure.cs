// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;

namespace Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure
{
    // Every value a rule hands to a readout is a length: the converters the rules name are the length converter under
    // those names.
    public enum TeReadOutValueConverter { Length, MillimeterToUserDefinedUnit = Length, EqualHigherTolerance = Length, Distance = Length }

    // The problem-named strategies are the general ones under the names the rules use: a value readout (separation,
    // radius, flange length) highlights with its text, a surface problem (form direction) highlights only.
    public enum TeProblemViewStrategy
    {
        Highlight, ZoomToProjection, HighlightAndZoom, HighlightWithTextOnly, HighlightWithTextAndZoom,
        ReadOut = HighlightWithTextOnly, Area = Highlight, BendRadiiToSmall = HighlightWithTextOnly, FlangeToSmall = HighlightWithTextOnly
    }

    public enum TeDFMErrorType { Error, ErrorWithSolution }

    // The process data node the DfM problems of a part hang on.
    public class TcDFMRulesObject : Valdano.DradaRio.ProcessDataModel.TcPDMObject
    {
    }

    public struct TsReadOutValueData
    {
        public TeReadOutValueConverter ValueConverterType { get; set; }
        public string Value { get; set; }
    }


    public class TcDFMRulesParam : TcTaskParam
    {
        public TcDFMRulesParam(IEnumerable<TiSerializable> featureList, IEnumerable<TiSerializable> affectedFeatureList)
        {
            FeatureList = featureList ?? new List<TiSerializable>();
            AffectedFeatureList = affectedFeatureList ?? new List<TiSerializable>();
        }

        public TcDFMRulesParam(TiSerializationContainer container) : base(container)
        {
            FeatureList = (IEnumerable<TiSerializable>)container.GetCollection<TiSerializable>("FeatureList") ?? new List<TiSerializable>();
            AffectedFeatureList = (IEnumerable<TiSerializable>)container.GetCollection<TiSerializable>("AffectedFeatureList") ?? new List<TiSerializable>();
        }

        public IEnumerable<TiSerializable> FeatureList { get; }
        public IEnumerable<TiSerializable> AffectedFeatureList { get; }
        public Dictionary<string, TsReadOutValueData> Readouts { get; set; }
        public TcSeparation ClosetSeparation { get; set; }
        public List<string> DisplayNameParams { get; set; }

        public override void TtngSerialize(TiSerializationContainer container)
        {
            container.AddValue("FeatureList", FeatureList);
            container.AddValue("AffectedFeatureList", AffectedFeatureList);
            base.TtngSerialize(container);
        }

        // Two violations of one rule differ in the features they affect and the values they show.
        public override bool Equals(object obj) =>
            obj is TcDFMRulesParam other && base.Equals(obj) && other.AffectedFeatureList.SequenceEqual(AffectedFeatureList)
            && (other.DisplayNameParams ?? new List<string>()).SequenceEqual(DisplayNameParams ?? new List<string>());

        public override int GetHashCode() => base.GetHashCode();
    }

    public class TcTemplateDfMRulesParam : TcTaskParam
    {
        public IEnumerable<object> AffectedFeatures { get; set; } = new List<object>();
        public TcGraphic Graphics { get; set; }
        public IEnumerable<TcGeometry> SCGeometries { get; set; } = new List<TcGeometry>();
        public TeDFMErrorType DFMErrorType { get; set; }
        public bool IsRuleFailed { get; set; }
        public string ProblemName { get; set; }
        public string TaskDescription { get; set; }
        public TePriority TaskPriority { get; set; }
        public TeProblemViewStrategy ProblemViewStrategy { get; set; }

        // Two template problems differ in the problem they name and the features they affect.
        public override bool Equals(object obj) =>
            obj is TcTemplateDfMRulesParam other && base.Equals(obj) && other.ProblemName == ProblemName && other.AffectedFeatures.SequenceEqual(AffectedFeatures);

        public override int GetHashCode() => base.GetHashCode();
    }

    public interface TiDfMRule
    {
        string Name { get; }
        TcTaskTypeIdentification TaskId { get; }
        bool IsHardCodedRule { get; }
        bool RunDuringValidation { get; }
        string FileName { get; }
    }

    public class TcDfMRule : TiDfMRule
    {
        public string Name { get; set; }
        public TcTaskTypeIdentification TaskId { get; set; }
        public bool IsHardCodedRule { get; set; }
        public bool RunDuringValidation { get; set; }
        public string FileName { get; set; }
    }

    public sealed class TcDfMRuleRepository
    {
        private readonly List<TiDfMRule> mRules = new List<TiDfMRule>();
        public static TcDfMRuleRepository Instance { get; } = new TcDfMRuleRepository();
        public IEnumerable<TiDfMRule> AllRules => mRules;

        public void InitializeHardCodedDfMRules() => mRules.Clear();

        public void AddRule(TiDfMRule rule)
        {
            mRules.RemoveAll(r => r.Name == rule.Name);
            mRules.Add(rule);
        }
    }

    // Reads the add-in's DfMRules.xml (shipped beside the add-in assembly): <DfMRules><Rule Name=".." TaskId=".." HardCoded="true" RunDuringValidation="true" FileName=".."/></DfMRules>
    public static class TcDfmRuleInfoReader
    {
        public const string RuleFileName = "DfMRules.xml";

        public static string RuleFilePath => Path.Combine(Path.GetDirectoryName(Valdano.DradaRio.SystemFW.Helper.TcAssemblyHelper.RootAssembly.Location) ?? ".", RuleFileName);

        public static void ReadRuleXML()
        {
            if (!File.Exists(RuleFilePath))
            {
                return;
            }
            foreach (var e in XDocument.Load(RuleFilePath).Descendants("Rule"))
            {
                var taskId = (string)e.Attribute("TaskId");
                TcDfMRuleRepository.Instance.AddRule(new TcDfMRule
                {
                    Name = (string)e.Attribute("Name") ?? taskId,
                    TaskId = string.IsNullOrEmpty(taskId) ? null : new TcTaskTypeIdentification(taskId),
                    // A rule read with a rule file of its own is a template rule, not one coded in the add-in.
                    IsHardCodedRule = ((bool?)e.Attribute("HardCoded")) ?? string.IsNullOrEmpty((string)e.Attribute("FileName")),
                    RunDuringValidation = ((bool?)e.Attribute("RunDuringValidation")) ?? true,
                    FileName = (string)e.Attribute("FileName")
                });
            }
        }
    }

    public static class TcDfMHelper
    {
        public const string ClearProblemsTask = "DFM_Clear_All_Problems_Task";

        // The task factory of the document's data session.
        public static TiTaskFactory GetTaskFactory(Uri documentUri)
        {
            if (documentUri == null)
            {
                return null;
            }
            Valdano.DradaRio.SystemFW.TcComponentRegistry.Instance.TryGetRegisteredComponent<Valdano.DradaRio.AppFW.MVVM.ViewModel.TiDataSessionManager>(out var sessions);
            return sessions?.GetDataSession(documentUri)?.TaskFactory;
        }

        public static TcModelerPart GetModelerPart(Valdano.DradaRio.AppFW.DocumentManagement.TiDocument document) => document?.RootPart;

        // The parts of the root part's components with their bends and forms.
        public static IEnumerable<TiSerializable> GetGeometryEntities(TcModelerPart modelerPart)
        {
            if (modelerPart == null)
            {
                throw new ArgumentNullException(nameof(modelerPart));
            }
            var parts = modelerPart.Components.Select(c => c.ModelerPart).DefaultIfEmpty(modelerPart).Where(p => p != null);
            foreach (var part in parts)
            {
                yield return part.GetPart();
                foreach (var bend in part.GetSheetMetalBends())
                {
                    yield return bend;
                }
                foreach (var form in part.GetSheetMetalForms())
                {
                    yield return form;
                }
            }
        }

        public static void ClearReportedDfMProblems(TiTaskFactory taskFactory, TiTaskToken taskToken) =>
            taskFactory?.CreateAndQueueTask(new TcTaskTypeIdentification(ClearProblemsTask), null, taskToken);

        // A template rule's file beside the add-in: <TemplateRule Name=".." Description=".." Priority="Critical|Warning"
        // ErrorType="Error|ErrorWithSolution" ViewStrategy=".." Generator="type" MaximumFeatures="n"/>. The rule is evaluated
        // on the primitives that the generator it names (a type of the add-in's assembly) builds for the active document's
        // CAD part, the part's feature labels (CreateBendIndexPrimitiveGraphic): more labels than MaximumFeatures break it.
        // The verdict goes to the template rule task, which reports or removes its problem.
        public static void ExecuteTemplateRule(string fileName)
        {
            var rule = XDocument.Load(Path.Combine(Path.GetDirectoryName(Valdano.DradaRio.SystemFW.Helper.TcAssemblyHelper.RootAssembly.Location) ?? ".", fileName)).Root;
            var document = Valdano.DradaRio.SystemFW.TcComponentRegistry.Instance.GetRegisteredComponent<Valdano.DradaRio.AppFW.DocumentManagement.TiDocumentManager>()?.ActiveDocument;
            Valdano.DradaRio.SystemFW.TcComponentRegistry.Instance.TryGetRegisteredComponent<Valdano.DradaRio.AppFW.MVVM.ViewModel.TiDataSessionManager>(out var sessions);
            var cadPart = document == null ? null : sessions?.GetDataSession(document.Uri)?.DataScope?.GetPDMObject<Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.TcCADPart>();
            var taskFactory = GetTaskFactory(document?.Uri);
            if (cadPart == null || taskFactory == null)
            {
                return;
            }
            var generator = Valdano.DradaRio.SystemFW.Helper.TcAssemblyHelper.RootAssembly.GetType((string)rule.Attribute("Generator"), true);
            var graphic = (TcGraphic)generator.GetMethod("CreateBendIndexPrimitiveGraphic").Invoke(null, new object[] { cadPart });
            if (graphic == null)
            {
                return;
            }
            taskFactory.CreateAndQueueTask(new TcTaskTypeIdentification("DFM_Technology_Template_Solution"), new TcTemplateDfMRulesParam
            {
                IsRuleFailed = CountPrimitives(graphic.Graphic) > (int)rule.Attribute("MaximumFeatures"),
                ProblemName = (string)rule.Attribute("Name"),
                TaskDescription = (string)rule.Attribute("Description"),
                TaskPriority = (TePriority)Enum.Parse(typeof(TePriority), (string)rule.Attribute("Priority") ?? nameof(TePriority.Warning)),
                DFMErrorType = (TeDFMErrorType)Enum.Parse(typeof(TeDFMErrorType), (string)rule.Attribute("ErrorType") ?? nameof(TeDFMErrorType.Error)),
                ProblemViewStrategy = (TeProblemViewStrategy)Enum.Parse(typeof(TeProblemViewStrategy), (string)rule.Attribute("ViewStrategy") ?? nameof(TeProblemViewStrategy.Highlight)),
                AffectedFeatures = cadPart.Bends.Select(b => (object)b.SheetMetalBend).Concat(cadPart.Forms.Select(f => f.SheetMetalForm)).Where(f => f != null).ToList(),
                Graphics = graphic
            });
        }

        private static int CountPrimitives(SpaceClaim.Api.V16.Display.Graphic graphic) => graphic.Primitives.Count + graphic.Graphics.Sum(CountPrimitives);
    }

    // Runs every registered rule on the given geometry: a rule with a task as that task, a template rule from its rule file.
    public class TcGeometryChangeEventGenerator
    {
        public void AnalyseFeatures(TiTaskFactory taskFactory, IEnumerable<TiSerializable> geometryEntities)
        {
            if (taskFactory == null)
            {
                throw new ArgumentNullException(nameof(taskFactory));
            }
            var param = new TcDFMRulesParam(geometryEntities.ToList(), new List<TiSerializable>());
            TcDfMHelper.ClearReportedDfMProblems(taskFactory, null);
            // A rule whose command the user has unchecked is left out.
            foreach (var rule in TcDfMRuleRepository.Instance.AllRules.Where(r => r.TaskId != null && IsEnabled(r)))
            {
                taskFactory.CreateAndQueueTask(rule.TaskId, param);
            }
            foreach (var rule in TcDfMRuleRepository.Instance.AllRules.Where(r => !r.IsHardCodedRule && !string.IsNullOrEmpty(r.FileName) && IsEnabled(r)))
            {
                TcDfMHelper.ExecuteTemplateRule(rule.FileName);
            }
        }

        private static bool IsEnabled(TiDfMRule rule) => !(SpaceClaim.Api.V16.Command.GetCommand(rule.Name) is SpaceClaim.Api.V16.Command command) || command.Capsule == null || command.IsChecked;
    }

    public class TcParallelBendSet
    {
        public TcParallelBendSet(IEnumerable<TcSheetMetalBend> bends) { ParallelBends = bends.ToList(); }
        public IEnumerable<TcSheetMetalBend> ParallelBends { get; }
    }

    // Groups bends whose inner faces' bend lines (their longest edges) are parallel.
    public static class TcParallelBendSetsUtility
    {
        public static IEnumerable<TcParallelBendSet> GetParallelBendsSet(IEnumerable<TcSheetMetalBend> bends)
        {
            var sets = new List<List<TcSheetMetalBend>>();
            foreach (var bend in bends.Where(b => b.InnerBendFace != null))
            {
                var axis = Axis(bend);
                var set = sets.FirstOrDefault(s => Axis(s[0]).IsParallel(axis));
                if (set == null)
                {
                    sets.Add(new List<TcSheetMetalBend> { bend });
                }
                else
                {
                    set.Add(bend);
                }
            }
            return sets.Where(s => s.Count > 1).Select(s => new TcParallelBendSet(s)).ToList();
        }

        private static SpaceClaim.Api.V16.Geometry.Direction Axis(TcSheetMetalBend bend)
        {
            var edge = bend.InnerBendFace.DesignFace.Shape.Edges.OrderByDescending(e => e.Length).First();
            return (edge.EndPoint - edge.StartPoint).Direction;
        }
    }
}
