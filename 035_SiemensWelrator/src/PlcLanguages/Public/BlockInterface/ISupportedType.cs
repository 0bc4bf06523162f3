using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>Object containing a supported type name and related external type.</summary>
    [PublicUse]
    public interface ISupportedType : IEquatable<ISupportedType>, IComparable<ISupportedType>
    {
        /// <summary>The name of the type.</summary>
        string TypeName { get; set; }

        /// <summary>The name of the element type.</summary>
        string ElementTypeName { get; }

        /// <summary>Returns an ICoreObject instance of the external type, or null for elementary types.</summary>
        ICoreObject ExternalObject { get; }

        /// <summary>Returns the operand type of the type.</summary>
        TypeClass OperandType { get; }
    }
}
