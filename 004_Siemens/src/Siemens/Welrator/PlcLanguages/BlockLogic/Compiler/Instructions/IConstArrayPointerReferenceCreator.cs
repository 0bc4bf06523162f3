using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.Lang.OperatorInstructions.Core.Compiler.Workflow;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Provides services to create reference to native area access
    /// for a given set of constant values.
    /// </summary>
    internal interface IConstArrayPointerReferenceCreator
    {
        /// <summary>
        /// Creates an operand referencing constant elements, contained in given array constants.
        /// </summary>
        /// <param name="type">Type of created operand.</param>
        /// <param name="constants">List of constants that each reference (element) 
        /// in the new operand must reference.</param>
        /// <returns>The new operand.</returns>
        INativeAreaAccess CreateConstArrayPointerReference(TypeClass type, IList<IReference> constants);
    }
}
