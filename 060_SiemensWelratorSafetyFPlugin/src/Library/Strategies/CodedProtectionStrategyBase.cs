using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping.Library;
using Siemens.Welrator.Safety.FPlugin.Library.Data;

namespace Siemens.Welrator.Safety.FPlugin.Library.Strategies
{
    /// <summary>
    /// Base strategy
    /// </summary>
    internal abstract class CodedProtectionStrategyBase : ICodedProtectionStrategy
    {
        #region properties
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="libraryIdentifierMappingNameConventions"></param>
        /// <exception cref="ArgumentNullException"></exception>
        protected CodedProtectionStrategyBase(ILibraryIdentifierMappingNameConventions libraryIdentifierMappingNameConventions)
        {
            // Fails at construction so a missing dependency never surfaces later as a null
            // dereference inside a strategy.
            if (libraryIdentifierMappingNameConventions is null)
            {
                throw new ArgumentNullException(nameof(libraryIdentifierMappingNameConventions));
            }

            LibraryIdentifierMappingNameConventions = libraryIdentifierMappingNameConventions;
        }

        /// <summary>
        /// Library Identifier Mapping NameConventions
        /// </summary>
        protected ILibraryIdentifierMappingNameConventions LibraryIdentifierMappingNameConventions { get; }

        /// <summary>
        /// The executer runs only strategies whose priority equals the requested one, so this value
        /// decides in which pass a strategy runs.
        /// </summary>
        public abstract CodedProtectionTaskPriority Priority { get; }
        #endregion

        #region public methods
        /// <summary>
        /// Determines whether the <see cref="IFailsafeCodeElement"/> is part of this or derived strategies using <see cref="OnIsStrategyPartOfNode(IFailsafeCodeElement)"/>.
        /// </summary>
        /// <param name="failsafeCodeNode"></param>
        /// <returns></returns>
        public bool IsStrategyPartOfNode(IFailsafeCodeElement failsafeCodeNode)
        {
            // Derived classes define matching; this wrapper only forwards, keeping the public
            // entry fixed.
            return OnIsStrategyPartOfNode(failsafeCodeNode);
        }

        /// <summary>
        /// Executes the <see cref="OnExecute(IFailsafeCodeElement, IStackData)"/> of this  or derived strategie if the <see cref="IFailsafeCodeElement"/> matches.
        /// </summary>
        /// <param name="failsafeCodeNode"></param>
        /// <param name="stackData"></param>
        public void Execute(IFailsafeCodeElement failsafeCodeNode, IStackData stackData)
        {
            // No matching check is made here; callers are expected to have called
            // IsStrategyPartOfNode first, as the executer does.
            OnExecute(failsafeCodeNode, stackData);
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Checks whether or not the given <see cref="IFailsafeCodeElement"/>'s <see cref="IFailsafeCodeElement.Operands"/> include a given <see cref="IfElementType"/>.
        /// </summary>
        /// <param name="failsafeCodeNode"></param>
        /// <param name="ifElementType"></param>
        /// <returns></returns>
        protected bool IsAnyOperandPartOfStrategy(IFailsafeCodeElement failsafeCodeNode, IfElementType ifElementType)
        {
            // True if at least one operand maps to the given type; an element with no operands
            // yields false.
            return failsafeCodeNode.Operands.FirstOrDefault(operand => LibraryIdentifierMappingNameConventions.GetIfElementType(operand.ToCodeTextString()) == ifElementType) != null;
        }

        /// <summary>
        /// Returns only matching <see cref="IFailsafeCodeOperand"/>'s of the <see cref="IFailsafeCodeElement"/> matching the given <see cref="IfElementType"/>.
        /// </summary>
        /// <param name="failsafeCodeNode"></param>
        /// <param name="ifElementType"></param>
        /// <returns></returns>
        protected IEnumerable<IFailsafeCodeOperand> GetOperandsWhere(IFailsafeCodeElement failsafeCodeNode, IfElementType ifElementType)
        {
            // Lazily evaluated: the name-convention lookup runs on each enumeration of the result,
            // and an element with no operands gives an empty sequence.
            return failsafeCodeNode.Operands.Where(operand => LibraryIdentifierMappingNameConventions.GetIfElementType(operand.ToCodeTextString()) == ifElementType);
        }
        #endregion

        #region abstract methods
        /// <summary>
        /// Is called to execute the logic of the strategy.
        /// </summary>
        /// <param name="failsafeCodeNode"></param>
        /// <param name="stackData"></param>
        protected abstract void OnExecute(IFailsafeCodeElement failsafeCodeNode, IStackData stackData);

        /// <summary>
        /// Is called to determine whether or not the given <see cref="IFailsafeCodeElement"/>'s <see cref="IFailsafeCodeElement.Operands"/> match the strategy.
        /// </summary>
        /// <param name="failsafeCodeNode"></param>
        /// <returns></returns>
        protected abstract bool OnIsStrategyPartOfNode(IFailsafeCodeElement failsafeCodeNode);
        #endregion
    }
}
