// Replacement for the maker's platform (Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.MaterialLibrary): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.Common.CommonConstants;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.Foundation;

namespace Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.MaterialLibrary
{
    public interface TiMaterialInfo
    {
        long Id { get; }
        string Name { get; }
        string ExternalName { get; }
        string MatDin { get; }
        bool IsThicknessInInch { get; }
        TcStressQuantity EModulus { get; }
        TcStressQuantity YieldPointStress { get; }
        TcStressQuantity TensileStrengthMin { get; }
        TcStressQuantity TensileStrengthMedium { get; }
        TcStressQuantity TensileStrengthMax { get; }
        TcDensityQuantity MatSpecificWeight { get; }
    }

    public interface TiRawMaterialInfo
    {
        long Id { get; }
        string Name { get; }
        string RawMaterialName { get; }
        TcLengthQuantity Thickness { get; }
        TeUnitSystem ThicknessUnit { get; }
        bool IsNeutral { get; }
        bool IsNonNeutral { get; }
        bool IsBendMaterial { get; }
        TiMaterialInfo Material { get; }
        IEnumerable<string> PreferredLowerToolGroups { get; }
        IEnumerable<string> PreferredUpperToolGroups { get; }
    }

    public interface TiMaterialUtilityFacade
    {
        IEnumerable<TiMaterialInfo> AllMaterials();
        IEnumerable<TiRawMaterialInfo> AllRawMaterials();
        TiMaterialInfo GetMaterial(string materialName);
        IEnumerable<TiRawMaterialInfo> GetRawMaterials(string materialName);
        IEnumerable<TiRawMaterialInfo> GetBendRawMaterials(string materialName);
        IDictionary<string, string> AllExternalMaterialNameMap();
    }

    public class TcMaterialInfo : TiMaterialInfo
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string ExternalName { get; set; }
        public string MatDin { get; set; }
        public bool IsThicknessInInch { get; set; }
        public TcStressQuantity EModulus { get; set; }
        public TcStressQuantity YieldPointStress { get; set; }
        public TcStressQuantity TensileStrengthMin { get; set; }
        public TcStressQuantity TensileStrengthMedium { get; set; }
        public TcStressQuantity TensileStrengthMax { get; set; }
        public TcDensityQuantity MatSpecificWeight { get; set; }
    }

    public class TcRawMaterialInfo : TiRawMaterialInfo
    {
        public long Id { get; set; }
        public string Name => RawMaterialName;
        public string RawMaterialName { get; set; }
        public TcLengthQuantity Thickness { get; set; }
        public TeUnitSystem ThicknessUnit { get; set; }
        public bool IsNeutral { get; set; }
        public bool IsNonNeutral => !IsNeutral;
        public bool IsBendMaterial { get; set; }
        public TiMaterialInfo Material { get; set; }
        public IEnumerable<string> PreferredLowerToolGroups { get; set; } = new List<string>();
        public IEnumerable<string> PreferredUpperToolGroups { get; set; } = new List<string>();
    }
}
