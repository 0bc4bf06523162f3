namespace Siemens.Welrator.Rse.Interfaces.StlStructures
{
    public enum RseSlaveType
    {
        Unknown = -1,
        None,
        ET200B,
        ET200C,
        ET200L,
        ET200M,
        ET200S,
        ET200U,
        ET200X,
        DiagRepeater,
        S7300,
        FremdKomponenteProfibus,
        ET200iSP,
        DPASi,
        ET200eco,
        ET200SProfinet,
        CalratiaProfinet,
        ET200pro,
        FremdKomponenteProfinet,
        IEPBLink,
        Ignore,
        IgnoreModules,
        FremdV0Slave,
        AsiCp,
        IEASiLink,
        PNPNCoupler,
        cSltV0Slave,
        cSltET200SP,
        DIGITAL = 0x01000000,
        ANALOG = 0x02000000,
        DESINA = 0x04000000
    }
}
