using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface IIdentDataAccess
    {
        /// <summary>
        /// Value this access adds to the signature.
        /// </summary>
        IFSignatureValue GetIdentityValue();

        IIdentWrapper IdentWrapper { get; }

        string FETypeName { get; }

        string VariableName { get; }

        ICompileInterfaceMember CompileInterfaceMember { get; set; }

        /// <summary>
        /// Returns true if the instruction accesses a compile interface member.
        /// </summary>
        bool HasDataMember { get; }

        bool IsFailSafe { get; }

        /// <summary>
        /// Returns true if the instruction is a datamemberaccess or a getcompilementerror function.
        /// </summary>
        bool IsDataAccess { get; }

        /// <summary>
        /// Is a global access i.e.: Data block xx or Cover xx, Runtimegroup_1 xx
        /// </summary>
        bool IsGlobalAccess { get; }

        bool IsInterfaceAccess { get; }

        bool IsDBBlockAccess { get; }

        /// <summary>
        /// Is a simple access i.e.: xE.X0.0 or TEST
        /// </summary>
        bool IsSimpleAccess { get; }

        bool HasUdt { get; }

        /// <summary>
        /// Udt should only be read when HasUdt is true.
        /// </summary>
        TypeClass OperandType { get; }

        IUdt Udt { get; }

        uint CommonOperandType { get; }
    }
}
