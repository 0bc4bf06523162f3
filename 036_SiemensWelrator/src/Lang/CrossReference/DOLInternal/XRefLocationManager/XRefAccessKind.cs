/*
 * Lists cross-reference access kinds as explicit values from 0 to 36 with no gaps.
 */
namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager
{
    /// <summary>
    /// This is not a Flags enum, so RW is its own value 3 rather than a combination, even though
    /// Read | Write also equals 3; the AndSymbol kinds are likewise separate values and not a bit
    /// added to their base kind.
    /// </summary>
    public enum XRefAccessKind
    {
        None = 0,
        Read = 1,
        Write = 2,
        RW = 3,
        Unknown = 4,
        Definition = 5,
        Declaration = 6,
        Interface = 7,
        Jump = 8,
        Monitor = 9,
        Modify = 10,
        Force = 11,
        Call = 12,
        UC = 13,
        CC = 14,
        Multiinstance = 15,
        InstanceDB = 16,
        Open = 17,
        Interlock = 18,
        Supervision = 19,
        Actions = 20,
        Transition = 21,
        ReadAndSymbol = 22,
        WriteAndSymbol = 23,
        ReadWriteAndSymbol = 24,
        InstanceAndSymbol = 25,
        MultiinstanceAndSymbol = 26,
        ProDiagSupervision = 27,
        DefaultValue = 28,
        ArrayBoundary = 29,
        StringLength = 30,
        TypeAlarm = 31,
        InstanceAlarm = 32,
        Parameterinstance = 33,
        ParameterinstanceAndSymbol = 34,
		CreateReference = 35,
		CreateReferenceAndSymbol = 36,
    }
}
