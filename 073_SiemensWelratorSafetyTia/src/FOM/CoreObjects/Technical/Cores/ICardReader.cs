namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    // A card reader is a programmable device (its one implementer CardReader derives ProgrammableDevice; FailsafeConnectionBase returns it as one).
    public interface ICardReader : Siemens.Welrator.Safety.Interface.FOM.IProgrammableDevice
    {
    }
}
