// Replacement for the maker's platform (Valdano.DradaRio.CoreComponents.Interface.QualityAttribute): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.Foundation;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;

namespace Valdano.DradaRio.CoreComponents.Interface.QualityAttribute
{
    public interface TiCustomAttributePDMUpdater
    {
        void UpdatePDMData();
    }

    public interface TiCustomAttributePDMUpdaterInitializer
    {
        void InitializePDMUpdaters();

        bool TryGetUpdater(string attributeID, out TiCustomAttributePDMUpdater updater);
    }

    public class TcQualityAttributeInfo
    {
        public TcQualityAttributeInfo(string key, TeQualityAttributeType attributeSpecification)
        {
            Key = key;
            AttributeSpecification = attributeSpecification;
        }

        public string Key { get; }

        public TeQualityAttributeType AttributeSpecification { get; }
    }

    public interface TiQualityAttributeSpecification
    {
        TcQualityAttributeInfo QualityAttribute { get; }

        string GetDefaultAttributeValue();
    }

    public class TcQualityAttributeSpecification : TiQualityAttributeSpecification
    {
        private readonly string mDefaultValue;

        public TcQualityAttributeSpecification(TcQualityAttributeInfo qualityAttribute, string defaultValue, IEnumerable<string> inputData = null, IEnumerable<string> localizedInputData = null)
        {
            QualityAttribute = qualityAttribute;
            mDefaultValue = defaultValue;
            InputData = inputData?.ToList() ?? new List<string>();
            LocalizedInputData = localizedInputData?.ToList() ?? InputData;
        }

        public TcQualityAttributeInfo QualityAttribute { get; }

        public IList<string> InputData { get; }

        public IList<string> LocalizedInputData { get; }

        public string GetDefaultAttributeValue() => mDefaultValue;
    }

    public class TcQualityGroupInfo
    {
        public TcQualityGroupInfo(string groupID, IEnumerable<TiQualityAttributeSpecification> groupElements)
        {
            GroupID = groupID;
            GroupElements = groupElements?.ToList() ?? new List<TiQualityAttributeSpecification>();
        }

        public string GroupID { get; }

        public IList<TiQualityAttributeSpecification> GroupElements { get; }
    }

    // The quality attribute groups registered for object types and contexts, and the input data of their attributes;
    // the groups of the attribute library are read from Data/QualityAttributes.csv.
    public static class TcMetaInfoProvider
    {
        private static readonly List<Tuple<Type, string, TcQualityGroupInfo>> Groups = ReadGroups();

        private static List<Tuple<Type, string, TcQualityGroupInfo>> ReadGroups() =>
            TcLibraryData.Read("QualityAttributes.csv")
                .GroupBy(r => Tuple.Create(r.Text("ObjectType"), r.Text("Context"), r.Text("Group")))
                .Select(g => Tuple.Create(typeof(TcMetaInfoProvider).Assembly.GetType(g.Key.Item1), g.Key.Item2, new TcQualityGroupInfo(g.Key.Item3, g.Select(r =>
                    (TiQualityAttributeSpecification)new TcQualityAttributeSpecification(new TcQualityAttributeInfo(r.Text("Key"), r.Enum<TeQualityAttributeType>("Type")), r.Text("Default"),
                        Values(r.Text("InputData")), Values(r.Text("LocalizedInputData")))))))
                .Where(group => group.Item1 != null)
                .ToList();

        private static IEnumerable<string> Values(string list) => list.Length == 0 ? null : list.Split(',').Select(v => v.Trim());

        public static IEnumerable<TcQualityGroupInfo> GetAttributeGroups(Type objectType, string context, bool includeInternal) =>
            Groups.Where(entry => entry.Item1.IsAssignableFrom(objectType) && (string.IsNullOrEmpty(context) || entry.Item2 == context))
                .Select(entry => entry.Item3)
                .ToList();

        public static IEnumerable<string> GetQualityAttributeInputData(string attributeName, bool localized) =>
            Groups.SelectMany(entry => entry.Item3.GroupElements)
                .OfType<TcQualityAttributeSpecification>()
                .Where(specification => specification.QualityAttribute.Key == attributeName)
                .SelectMany(specification => localized ? specification.LocalizedInputData : specification.InputData)
                .ToList();
    }
}
