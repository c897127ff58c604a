// Replacement for the maker's platform (Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CellLibrary): a small working replacement holding only the members the add-in calls.
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.Foundation;

namespace Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CellLibrary
{
    public interface TiCellInfo
    {
        string Name { get; }
        TcForceQuantity MaxPressForce { get; }
        TcLengthQuantity MaxBendWidth { get; }
    }

    public interface TiCellUtilityFacade
    {
        IEnumerable<TiCellInfo> AllCellInfos();
        TcForceQuantity MaxBendMachinePressFource { get; }
        TcLengthQuantity MaxBendMachineWidth { get; }
    }

    public class TcCellInfo : TiCellInfo
    {
        public string Name { get; set; }
        public TcForceQuantity MaxPressForce { get; set; }
        public TcLengthQuantity MaxBendWidth { get; set; }
    }
}
