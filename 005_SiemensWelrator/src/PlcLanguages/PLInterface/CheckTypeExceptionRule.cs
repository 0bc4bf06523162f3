using System;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// Each occuring type error of a call of a box or instruction triggers a check for such std type check exceptions. An exception saves us an error message and will result in the usage of Any_Load at this position.
    /// For instance: Declaring a variant parameter pin which is not allowed to have the datatype Real for instance, you may use an extension like this: @@CheckType@@"Any" on that parameter pin.
    /// A box does not only describe multiple operations, how a call should look like, but even has a complete instance declaration, so you may attach multiple CheckType extensions to the box instance too!
    /// By default there will be an error, if a box parameter pin is typed with Pointer, UDT, Array, String, Variant, SDT, FBT, IEC_CounterTimer, Alarm, Instance, MultiInstanceUsed, Block_FB_FC_Parameter, Remote, Parameter, TypeId
    /// </summary>
    public enum CheckTypeExceptionRule
    {
        /// <summary>
        /// Values are implicit from here on, one for each member in order; inserting or reordering
        /// members shifts every later value.
        /// </summary>
        None =0,
        /// <summary>
        /// Any = 1; the members after it count up to TypeId = 16.
        /// </summary>
        Any,
        Pointer,
        UDT,
        Array,
        String,
        Variant,
        SDT,
        FBT,
        IEC_CounterTimer,
        Alarm,
        Instance,
        MultiInstanceUsed,
        Block_FB_FC_Parameter,
        Remote,
        /// <summary>
        /// Still counts in the implicit numbering; removing it would change the value of TypeId.
        /// </summary>
        Parameter, //this is actually unused by now
        /// <summary>
        /// The last value, 16.
        /// </summary>
        TypeId,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ALL_ALLOWED = 17,
        ANY = 18,
        AddressType = 19,
        AnyExAnyPtr = 20,
        AnyOrPointer = 21,
        AnyParameterType = 22,
        AnyPtrExAny = 23,
        AnyRefCompatibleTypes = 24,
        AnymemCompatibleTypes = 25,
        ArgumentIsMultiInstanceAndPinIsInstance = 26,
        BlockFcParameter = 27,
        CheckTypeAsAnyPointer = 28,
        CheckTypeAsVariablePointer = 29,
        Conversion = 30,
        DBorType = 31,
        FBInstance = 32,
        FBTDatatype = 33,
        FunctionBlock = 34,
        INSTANCE_ONLY_IN_OPTIMIZED = 35,
        IecBoolToPlsBitAreaConvertation = 36,
        IgnoreTypeCheckIfPointer = 37,
        IgnoreTypeCheckIfStringPointer = 38,
        IgnoreTypeCheckIfVariant = 39,
        InstanceType = 40,
        InvalidConnectionOnNonPersistentReference = 41,
        IsLocRefCompatibleToAlarmType = 42,
        IsTypeAnonymousAndArgumentConstant = 43,
        IsTypeFBAndNotTypeInstance = 44,
        IsTypePointerAndArgumentConstant = 45,
        IsTypeTimerOrCounter = 46,
        IsVariantAndArgumentConstant = 47,
        MuxCase = 48,
        NO_EXCEPTION = 49,
        NoException = 50,
        ObjectIsNotCompatibleToBlockType = 51,
        ObjectIsNotCompatibleToMultiInstance = 52,
        ObjectIsNotCompatibleToUdt = 53,
        POINTER = 54,
        RemoteSfun = 55,
        StructureInOut = 56,
        TagNameResolver = 57,
        TimerOrCounter = 58,
        TypeOfTypeSafety = 59,
        TypesDoNotMatch = 60,
        TypesEqual = 61,
        UNDEFINED = 62,
        UserType = 63,
    }
}
