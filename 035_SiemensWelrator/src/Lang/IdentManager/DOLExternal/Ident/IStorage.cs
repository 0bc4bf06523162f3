using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// DOL-Ident 
    /// This access operand points to  a datastructure or a program interface.
    /// An access to a datastructur might be a global access or a  variable  /interface or a structreElement parameter -access.
    /// </summary>
    [PublicUse]
    public interface IStorage : IOperand
    {
        /// <summary>
        /// Returns the parent information for some Timer or Char accesses. ParentSpecificStatement is describing the given byte part as FileSymbol parts.
        /// </summary>
        [UseCase(UseCaseName = "IStorage_GET_ParentSpecificStatement",
            UseCaseDescription = "As a client I will get the parent information for some Timer or Char accesses.",
            Requirement = "IStorage_Data",
            RequirementDescription = "Data to represent a Storage ident.")]
        [ReaderMode_ReadAllowed]
        ParentSpecificStatement ParentSpecificStatement
        {
            // Filled only for some Timer or Char accesses, where it describes the byte part in
            // terms of file symbol parts.
            get;
        }
    }
}
