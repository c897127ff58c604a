// Replacement for the maker's platform (Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.PunchLibrary): a small working replacement holding only the members the add-in calls.
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;

namespace Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.PunchLibrary
{
    public enum TePunch3DFormType
    {
        UNDEFINED,
        BRIDGE_RECTANGLE,
        CARD_GUIDE_DOUBLE_RECTANGLE,
        CENTER_BOSS_CIRCLE,
        COUNTERSINK_CIRCLE,
        CUP_CIRCLE,
        CUP_OBLONG,
        CUP_RECTANGLE,
        CUP_SQUARE,
        EXTRUSION_CIRCLE,
        EXTRUSION_OBLONG,
        EXTRUSION_RECTANGLE,
        EXTRUSION_SQUARE,
        FORM_COUNTERSINK_CIRCLE,
        KNOCK_OUT_CIRCLE,
        KNOCK_OUT_OBLONG,
        KNOCK_OUT_RECTANGLE,
        KNOCK_OUT_SQUARE,
        LOUVER_RECTANGLE,
        PUNCH_CIRCLE,
        PUNCH_OBLONG,
        PUNCH_RECTANGLE,
        PUNCH_SQUARE,
        THREAD_PUNCH_CIRCLE,
        ROUNDED_LOUVER_RECTANGLE,
        DIMPLE_CIRCLE,
    }

    public enum TeFormingDirection
    {
        DOWN,
        NEUTRAL,
        UP,
    }

    // Named parameter values of a punch form (implemented by the form parameter sets).
    public interface TiPropertyParameters
    {
    }

    public interface TiPunchTool
    {
        string IdentNumber { get; }
    }

    public class TcPunchTool : TiPunchTool
    {
        public string IdentNumber { get; set; }
    }

    public class TcPunch3DForm : TiPunch3DForm
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string DisplayDescription => Description;
        public string Text { get; set; }
        public string Type { get; set; }
        public TePunch3DFormType Punch3DFormType { get; set; }
        public TeFormingDirection FormingDirection { get; set; }
        public bool IsActive { get; set; }
        public string Parameters { get; set; }
        public string Template { get; set; }
        public string Representation2D { get; set; }
        public TiPunchTool PunchTool { get; set; }
    }
}
