using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    /// <summary>
    /// Provides access to the B-Signature state at a specific point in code.
    /// </summary>
    internal interface IBSignatureState
    {
        /// <summary>
        /// All locally assigned variables. This means all variables where an access method modified its B-Signature.
        /// </summary>
        IEnumerable<IInterfaceValue> LocallyAssignedVariables { get; }

        /// <summary>
        /// All assigned variables of that block’s scope. This means all variables where an access method
        /// modified its B-Signature in this block or any of its children. 
        /// </summary>
        IEnumerable<IInterfaceValue> ComprehensiveAssignedVariables { get; }

        /// <summary>
        /// Retrieves the current B-Signature for a given interface variable. 
        /// </summary>
        /// <param name="variableName">The name of the variable to retrieve the current B-Signature for.</param>
        /// <returns>The value of the current B-Signature for the given variable.</returns>
        IBSignature GetCurrentBSignatureOf(IInterfaceValue variableName);

        /// <summary>
        /// Assigns a given B-Signature value to a variable. Existing B-Signature values will be overwritten.
        /// </summary>
        /// <param name="variableName">The name of the variable to assign the B-Signature value to.</param>
        /// <param name="value">The B-Signature value to assign.</param>
        void SetCurrentBSignatureOf(IInterfaceValue variableName, IBSignature value);

        /// <summary>
        /// Determines whether a certain variable has already been assigned a B-Signature or not.
        /// </summary>
        /// <param name="variableName">The name of the variable to check.</param>
        /// <returns>True, if the variable has already been assigned, false otherwise.</returns>
        bool HasAssignedBSignature(IInterfaceValue variableName);
    }
}
