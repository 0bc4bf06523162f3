namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// The subtype of a hardware object (e.g. "S7300.CPU.xB3"), read part by part: the family and kind of module
    /// it names. The RSE reads the subtypes of the diagnosis graph's nodes through it.
    /// </summary>
    public interface ISubtype
    {
        bool ASi { get; }

        bool CP { get; }

        bool CPU { get; }

        bool ET200AL { get; }

        bool ET200B { get; }

        bool ET200L_SC { get; }

        bool ET200Pro { get; }

        bool ET200S { get; }

        bool ET200SP { get; }

        bool ET200X { get; }

        bool ET200iSP { get; }

        bool Foreign { get; }

        bool GSD { get; }

        bool GSDML { get; }

        bool IM { get; }

        bool IMReceive { get; }

        bool IMSend { get; }

        bool IePbLink { get; }

        bool LINK { get; }

        bool PC { get; }

        bool PM { get; }

        bool PnPnCoupler { get; }

        bool S5 { get; }

        bool SM { get; }

        bool Slave { get; }

        bool Submodule { get; }

        bool System300 { get; }

        bool System400 { get; }

        bool SystemASi { get; }
    }
}
