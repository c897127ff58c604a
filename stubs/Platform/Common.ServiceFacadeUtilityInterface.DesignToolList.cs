// Replacement for the maker's platform (Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.DesignToolList): a small working replacement holding only the members the add-in calls.
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.BendLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.Foundation;

namespace Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.DesignToolList
{
    public class TcDesignToolList : TiBendSegmentList
    {
        public string Name { get; set; }
        public IEnumerable<string> ToolNames { get; set; }
    }

    // The design tool lists of the tool library, read from Data/DesignToolLists.csv.
    public static class TcDesignToolLists
    {
        private static List<TcDesignToolList> sLists;

        public static IEnumerable<TcDesignToolList> All => sLists ?? (sLists = TcLibraryData.Read("DesignToolLists.csv")
            .Select(r => new TcDesignToolList { Name = r.Text("Name"), ToolNames = r.Text("Tools").Split(',').Select(n => n.Trim()).ToList() }).ToList());
    }
}
