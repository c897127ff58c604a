// Replacement for the maker's platform (Valdano.DradaRio.AppFW.BaseFramework.Selection.PowerSelectionHandlers): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.AppFW.BaseFramework.Selection.PowerSelectionHandlers
{
    // The host's power selection handlers the add-in registers; the add-in only creates them and hands them to the host.
    public class TcSameBendRadiusSelectionHandler
    {
    }

    public class TcCylindricalBendToolAssignmentSelectionHandler
    {
    }

    public class TcHemBendToolAssignmentSelectionHandler
    {
    }

    public class TcConicalBendToolAssignmentSelectionHandler
    {
    }

    public class TcJoggleBendToolAssignmentSelectionHandler
    {
    }

    public class TcExpandFaceSelectionHandler
    {
    }
}
