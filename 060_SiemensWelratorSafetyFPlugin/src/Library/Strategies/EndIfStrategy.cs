using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping.Library;
using Siemens.Welrator.Safety.FPlugin.Library.Data;
using Siemens.Welrator.Safety.FPlugin.Library.Factory;

namespace Siemens.Welrator.Safety.FPlugin.Library.Strategies
{
    /// <summary>
    /// The EndIfStrategy is derived from <see cref="IfStrategyBase"/>
    /// </summary>
    internal class EndIfStrategy : IfStrategyBase
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="libraryIdentifierMappingNameConventions"></param>
        /// <param name="codedProtectionFactory"></param>
        public EndIfStrategy(ILibraryIdentifierMappingNameConventions libraryIdentifierMappingNameConventions, ILibraryCodedProtectionFactory codedProtectionFactory) : base(libraryIdentifierMappingNameConventions, codedProtectionFactory)
        {
        }

        /// <summary>
        /// CodedProtection Task: end-if
        /// <para></para>
        /// - Checks that the current <see cref="IIfElement"/> matches the end-if name
        /// <para></para>
        /// - Pops the current <see cref="IIfElement"/> from the position data
        /// </summary>
        /// <param name="failsafeCodeNode"></param>
        /// <param name="stackData"></param>
        protected override void OnExecute(IFailsafeCodeElement failsafeCodeNode, IStackData stackData)
        {
            // Computed before the peek so the name can be compared with the innermost open if.
            string endName = LibraryIdentifierMappingNameConventions.GetIfName(failsafeCodeNode.ToCodeTextString());
            // Peeking on an empty position stack calls the given delegate, which throws, so an
            // end-if with no open if is rejected.
            IIfElement ifElement = stackData.ViewPositionStack(StackOperation.Peek, () => throw new InvalidOperationException($"misplaced end-if '{failsafeCodeNode.ToCodeTextString()}'"));

            // A name mismatch means the end-if closes a different if than the innermost one, i.e.
            // the markers are crossed.
            if (ifElement.Name != endName)
            {
                throw new InvalidOperationException($"IfName [{ifElement.Name}] does not match EndName [{endName}]");
            }

            // Popped only after the check passes, so a failed match leaves the stack unchanged; no
            // fallback is passed because the peek proved the stack is not empty.
            stackData.ViewPositionStack(StackOperation.Pop, null);
        }

        #region overrides
        /// <summary>
        /// True if <see cref="IFailsafeCodeElement"/> is an end-if
        /// </summary>
        /// <param name="failsafeCodeNode"></param>
        /// <returns></returns>
        protected override bool OnIsStrategyPartOfNode(IFailsafeCodeElement failsafeCodeNode)
        {
            return LibraryIdentifierMappingNameConventions.GetIfElementType(failsafeCodeNode.ToCodeTextString()) == IfElementType.endif;
        }
        #endregion  
    }
}
