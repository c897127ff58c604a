// Replacement for the maker's platform (Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.DesignMetadata): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.DesignMetadata
{
    public enum TeWorkStep
    {
        AUTO,
        MANUAL,
        SEMIAUTO
    }

    // Tool data of one bend of a designed part, keyed by the bend's moniker.
    public class TcBendInfo
    {
        public string Identifier { get; set; }
        public string UpperToolCategory { get; set; }
        public string LowerToolCategory { get; set; }
        public string UpperToolType { get; set; }
        public string LowerToolType { get; set; }
        public TeWorkStep WorkStep { get; set; }
    }
}
