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
        TypeId
    }
}
