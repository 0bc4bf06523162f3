using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    /// <summary>
    /// Numbering starts at 1, so a default value of 0 is no valid member and shows an unset field.
    /// </summary>
    public enum OptionalParameterValueType
    {
        Long = 1,
        SimpleAccess,
        GlobalAccess,
        InterfaceAccess,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        LongConstant = 5,
    }

    /// <summary>
    /// Also starts at 1; 0 means no parameter type was assigned.
    /// </summary>
    public enum OptionalParameterType
    {
        DP_DP_ID = 1,
        LADDR,
        ACK_ID,
        ACK_IN,

        GlobalAccessed_CallByRef_UDT,
        TIMEOUT,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        ACKNOWLEDGE_ID = 7,
        CrcCorrection = 8,
        DynamicParameterType = 9,
        EMERGENCY_STOP = 10,
        Laddr = LADDR,
        SEL = 11,
        StaticParamterType = 12,
    }

    /// <summary>
    /// One optional parameter of a call node, holding either a constant or an access.
    /// </summary>
    internal interface IOptionalParameter
    {
        OptionalParameterType ParameterType { get; }

        /// <summary>
        /// Check ParameterValueIsOfType with the same type argument first; the stored value may be
        /// a number or one of the access kinds.
        /// </summary>
        TValue GetParameterValue<TValue>();
        bool ParameterValueIsOfType<TValue>();

        bool HasIdent { get; }
        /// <summary>
        /// The type argument must be an IIdentWrapper; read the ident only when HasIdent is true.
        /// </summary>
        TIdent GetIdent<TIdent>() where TIdent : IIdentWrapper;
        int IdentRefId { get; }
        string DisplayValue { get; }
        IOfflineBlockBase ParentBlock { get; }
        int NetworkIdOfUsage { get; }
        IFRuntimegroup UsedInRuntimegroup { get; }
        IFNode CallNode { get; }
        string DisplayValueStatic { get; }
        bool IsConstant { get; }
    }
}
