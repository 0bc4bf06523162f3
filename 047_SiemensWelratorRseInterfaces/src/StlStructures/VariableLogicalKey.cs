namespace Siemens.Welrator.Rse.Interfaces.StlStructures
{
    #region VariableLogicalKey
    public enum VariableLogicalKey
    {
        IDSANWBAUSTVAR1MessageState = 9001, // Meldezustand
        IDSANWBAUSTVAR2MessageNumber = 9002, // Meldenummer
        IDSANWBAUSTVAR3InputOutput = 9003, // E/A
        IDSANWBAUSTVAR4LogicalAddress = 9004, // logische Adresse
        IDSANWBAUSTVAR5IdOfTextlibrary = 9005, // Textbibliothek
        IDSANWBAUSTVAR6ErrorNumber = 9006, // Fehlernummer
        IDSANWBAUSTVAR7ChannelError = 9007, // Kanalfehler
        IDSANWBAUSTVAR8ChannelNumber = 9008, // Kanalnummer
        IDSANWBAUSTVAR9ErrorClass = 9009, // Fehlerklasse
        IDSANWBAUSTVAR10HSystemErrorClass = 9010, // Systemfehlerklasse
        IDSANWBAUSTVAR11ErrorInformation = 9011, // Fehlerinformation
        IDSANWBAUSTEMPTY = -1,
        None =  0,
        // Members the RSE's callers name (values chosen free, bits where the callers combine them):
        ChannelNoLogicalKey = 9012,
        Channel_ErrorLogicalKey = 9013,
        EV_CLogicalKey = 9014,
        EV_IDLogicalKey = 9015,
        Empty = 9016,
        ErrClassLogicalKey = 9017,
        ErrorNoLogicalKey = 9018,
        HErrClassLogicalKey = 9019,
        IO_FLAGLogicalKey = 9020,
        LogAdrLogicalKey = 9021,
        SFC_RET_VALLogicalKey = 9022,
        TextlistIdLogicalKey = 9023,
    }

    #endregion
}
