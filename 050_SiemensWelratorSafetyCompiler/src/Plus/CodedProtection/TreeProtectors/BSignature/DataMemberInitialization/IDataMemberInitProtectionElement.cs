using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization
{
    /// <summary>
    /// Protection element bound to a single data member; it supplies the value to write into the
    /// selected value database during initialization.
    /// </summary>
    internal interface IDataMemberInitProtectionElement : IProtectionElement
    {
        /// <summary>
        /// Returns a flag that specifies whether this element will be ignored in the E-PLAN
        /// export.
        /// </summary>
        bool SetValueActive { get; }

        /// <summary>
        /// Derives the value stored for the given database type from the plain value passed in.
        /// </summary>
        long GetValue(IBlockEvtalinble evtalinble, ValueDatabaseType type, long value);

        /// <summary>
        /// True when this element protects the given member; used to find the element for a member.
        /// </summary>
        bool IsAssociatedWith(ICompileInterfaceMember dataMember);

        /// <summary>
        /// The member this element protects.
        /// </summary>
        ICompileInterfaceMember DataMember { get;  }
    }
}
