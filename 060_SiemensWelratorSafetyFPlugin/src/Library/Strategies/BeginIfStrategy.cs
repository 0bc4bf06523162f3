using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping.Library;
using Siemens.Welrator.Safety.FPlugin.Library.Data;
using Siemens.Welrator.Safety.FPlugin.Library.Factory;
using Siemens.Welrator.Safety.FPlugin.Library.Strategies.Determiner;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.FPlugin.Library.Strategies
{
    /// <summary>
    /// The BeginIfStrategy is derived from <see cref="IfStrategyBase"/>
    /// </summary>
    internal class BeginIfStrategy : IfStrategyBase
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="libraryIdentifierMappingNameConventions"></param>
        /// <param name="codedProtectionFactory"></param>
        public BeginIfStrategy(ILibraryIdentifierMappingNameConventions libraryIdentifierMappingNameConventions, ILibraryCodedProtectionFactory codedProtectionFactory) : base(libraryIdentifierMappingNameConventions, codedProtectionFactory)
        {
        }

        /// <summary>
        /// CodedProtection Task: begin-if
        /// <para></para>
        /// - Creates a new <see cref="IIfElement"/> and adds the <see cref="BSignature.Interface.IBSignature"/> for the vke-signature parameter
        /// <para></para>
        /// - Creates <see cref="ITracerDescription"/> and accociated <see cref="IBSignature"/>'s depending on the <see cref="TracerExpectationType"/>'s
        /// <para></para>
        /// - Pushes the current <see cref="ITracerDescription"/> to the <see cref="IStackData"/>
        /// <para></para>
        /// - Pushes the current <see cref="IIfElement"/> to the position data.
        /// </summary>
        /// <param name="failsafeCodeNode"></param>
        /// <param name="stackData"></param>
        protected override void OnExecute(IFailsafeCodeElement failsafeCodeNode, IStackData stackData)
        {
            // The position stack is taken before any work so the new if-element can be pushed
            // last, after its tracer description is fully built; end-if later peeks this same
            // stack.
            Stack<IIfElement> codeElementsStack = stackData.GetPositionStack();

            // The if name comes from the element's code text; end-if derives its name the same
            // way, so both must map to an identical name for nesting to match.
            IIfElement ifElement = CodedProtectionFactory.CreateIfElement(LibraryIdentifierMappingNameConventions.GetIfName(failsafeCodeNode.ToCodeTextString()));
            IBSignatureDeterminer bSignatureDeterminer = CodedProtectionFactory.CreateBSignatureDeterminer(stackData);

            // The vke signature name must be set before the signature lookup below, since that
            // lookup uses this name as the parameter name.
            ifElement.VkeBSignatureName = LibraryIdentifierMappingNameConventions.GetVkeName(failsafeCodeNode.ToCodeTextString());
            ifElement.TracerDescription.AddVkeBSignature(bSignatureDeterminer.GetBSignature(stackData.CodeBlock, ifElement.VkeBSignatureName));

            // Tracer IDs are assigned after the vke signature, so the description already holds it
            // when the ID determiners read it.
            AssignTracerIds(stackData, ifElement, bSignatureDeterminer);

            // Pushed only once all tracer values are added, so later readers of the last tracer
            // description see a complete one.
            stackData.PushTracerDescription(ifElement.TracerDescription);

            codeElementsStack.Push(ifElement);
        }

        #region private methods
        /// <summary>
        /// Creates and returns the <see cref="IBSignature"/> for the specified <see cref="TracerExpectationType"/> by using the <see cref="ILibraryTracerBSignatureDescription"/>
        /// </summary>
        /// <param name="stackData"></param>
        /// <param name="ifElement"></param>
        /// <param name="bSignatureDeterminer"></param>
        /// <param name="tracerExpectationType"></param>
        /// <returns></returns>
        private IBSignature GetVirtualBSignature(IStackData stackData, IIfElement ifElement, IBSignatureDeterminer bSignatureDeterminer, TracerExpectationType tracerExpectationType)
        {
            // The description combines the if name with one expectation type, so each type of the
            // same if yields its own signature.
            ILibraryTracerBSignatureDescription libraryTracerBSignatureDescription = CodedProtectionFactory.CreateLibraryTracerBSignatureDescription(ifElement.Name, tracerExpectationType);
            return bSignatureDeterminer.GetBSignature(stackData.CodeBlock, libraryTracerBSignatureDescription);
        }

        /// <summary>
        /// Creates unique ids and assigns the virtual <see cref="IBSignature"/> to all for all available <see cref="TracerExpectationType"/>s
        /// </summary>
        /// <param name="stackData"></param>
        /// <param name="ifElement"></param>
        /// <param name="bSignatureDeterminer"></param>
        private void AssignTracerIds(IStackData stackData, IIfElement ifElement, IBSignatureDeterminer bSignatureDeterminer)
        {
            // Iterates every value of the enum in declaration order; the True ID is derived from
            // the Constant ID already added, so Constant must precede True in that order, and
            // adding a new enum value adds a tracer here too.
            foreach (TracerExpectationType tracerExpectationType in Enum.GetValues(typeof(TracerExpectationType)).Cast<TracerExpectationType>())
            {
                // A fresh determiner per expectation type, since the determiner is bound to one
                // type.
                long tracerId = CodedProtectionFactory.CreateTracerIdDeterminer(ifElement.TracerDescription, stackData.BlockIdAssigner, stackData, tracerExpectationType).GetUniqueId();
                IBSignature bSignature = GetVirtualBSignature(stackData, ifElement, bSignatureDeterminer, tracerExpectationType);
                ifElement.TracerDescription.AddTracerValue(tracerExpectationType, tracerId, bSignature);
            }
        }
        #endregion
        #region overrides
        /// <summary>
        /// True if <see cref="IFailsafeCodeElement"/> is a begin-if else
        /// </summary>
        /// <param name="failsafeCodeNode"></param>
        /// <returns></returns>
        protected override bool OnIsStrategyPartOfNode(IFailsafeCodeElement failsafeCodeNode)
        {
            // Only the element's own code text is checked, not its operands.
            return LibraryIdentifierMappingNameConventions.GetIfElementType(failsafeCodeNode.ToCodeTextString()) == IfElementType.@if;
        }
        #endregion
    }
}
