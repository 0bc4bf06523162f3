/*
 * Maps a source element to a functional element type through a creation handler that is filled
 * with predicate and result pairs. The constructor fills the handler once, and
 * DetectFunctionalElementType only queries it afterwards. Derived classes decide the concrete type
 * for input and output contacts through the two abstract methods. They also get helpers that sort
 * an ident data access into local interface access or global DB access.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    using System;

    using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
    using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
    using Siemens.Welrator.Safety.Interface.Common.Idents;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

    /// <summary>
    /// A common base for classes that detect the functional element type.
    /// </summary>
    internal abstract class BaseFunctionalElementDetection : IFunctionalElementDetection
    {
        /// <summary>
        ///   A decision logic that determines the element type of an <see cref="ISourceElement" />.
        /// </summary>
        private CreationHandler<ISourceElement, FunctionalElementType> m_CreationHandler;

        protected BaseFunctionalElementDetection()
        {
            // Only method groups are handed to the handler here, so the abstract overrides are
            // bound now but first run later, when DetectFunctionalElementType queries the handler
            // after the derived constructor has finished.
            InitDecisionLogic();
        }

        /// <summary>
        /// Determines the functional element type of an input contact.
        /// </summary>
        protected abstract FunctionalElementType DetectConcreteInputContact(ISourceElement sourceElement);

        /// <summary>
        /// Determines the functional element type of an output contact.
        /// </summary>
        protected abstract FunctionalElementType DetectConcreteOutputContact(ISourceElement sourceElement);

        /// <summary>
        /// Determines the functional element type of the <see cref="ISourceElement"/> which is given as input parameter.
        /// </summary>
        /// <param name="sourceElement">The <see cref="ISourceElement"/> for which the <see cref="FunctionalElementType"/> has to be determined.</param>
        /// <returns>The <see cref="FunctionalElementType"/> of the given <see cref="ISourceElement"/>.</returns>
        public FunctionalElementType DetectFunctionalElementType(ISourceElement sourceElement)
        {
            FunctionalElementType sourceElementType;
            // When no rule yields a result, an exception is thrown rather than a default type
            // being returned.
            if (m_CreationHandler.TryCreateTarget(sourceElement, out sourceElementType))
            {
                return sourceElementType;
            }

            throw new FunctionalSignatureException(
                $"Could not detect an appropriate {nameof(FunctionalElementType)} for {nameof(sourceElement)} {sourceElement}");
        }

        private void InitDecisionLogic()
        {
            m_CreationHandler = new CreationHandler<ISourceElement, FunctionalElementType>(9);
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement.IsInputContact, DetectConcreteInputContact);
            // This excludes exactly the elements that match the previous rule, so input and output
            // contacts never both match.
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement.IsContact && (sourceElement.IsInputContact == false), DetectConcreteOutputContact);
            // Coils and macros both map to Macro.
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement.IsCoil, sourceElement => FunctionalElementType.Macro);
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement.IsTab, sourceElement => FunctionalElementType.ProxyObject);
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement.IsTabOperand, sourceElement => FunctionalElementType.TabOperand);
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement.IsJump, sourceElement => FunctionalElementType.Jump);
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement.IsLabel, sourceElement => FunctionalElementType.Label);
            // Communication blocks need a library call, while the driver and system checks accept
            // any call.
            m_CreationHandler.AddDecisionRule(IsCommunicationBlock, sourceElement => FunctionalElementType.InvokeLibCommBlock);
            // The driver and system checks differ only in Group being Driver or not, so they
            // cannot both match, and both yield InvokeSystemBlock.
            m_CreationHandler.AddDecisionRule(IsDriverBlock, sourceElement => FunctionalElementType.InvokeSystemBlock);
            m_CreationHandler.AddDecisionRule(IsSystemBlock, sourceElement => FunctionalElementType.InvokeSystemBlock);
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement.IsUserCall, sourceElement => FunctionalElementType.InvokeBlock);
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement.IsLibraryCall, sourceElement => FunctionalElementType.InvokeLib);
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement.IsMacro, sourceElement => FunctionalElementType.Macro);
            // Every non-null element satisfies this predicate, so it acts as the fallback to
            // Undefined.
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement != null, sourceElement => FunctionalElementType.Undefined);
        }

        private bool IsCommunicationBlock(ISourceElement sourceElement)
        {
            if (sourceElement.IsLibraryCall)
            {
                IFBlock calledBlock = sourceElement.CalledBlock;
                // All four conditions must hold: frame block role, safety system origin,
                // communication group, and an extension that implements IFCpuComBlock. An
                // extension of any other type makes the result false even when the enum checks
                // pass.
                return calledBlock.FBlockExtension.Role == BlockMainRole.F_FRAME_BLOCK && calledBlock.FBlockExtension.Origin == BlockOrigin.SafetySystem &&
                       calledBlock.FBlockExtension.Group == BlockGroup.CommunicationBlocks && calledBlock.FBlockExtension is IFCpuComBlock;
            }

            return false;
        }

        private bool IsDriverBlock(ISourceElement sourceElement)
        {
            if (sourceElement.IsCall)
            {
                IFBlock calledBlock = sourceElement.CalledBlock;
                // A driver needs the frame block role, the Driver group and an IDriverSchema
                // extension. Origin is not checked here, unlike the communication block check.
                return calledBlock.FBlockExtension.Role == BlockMainRole.F_FRAME_BLOCK && calledBlock.FBlockExtension.Group == BlockGroup.Driver &&
                       calledBlock.FBlockExtension is IDriverSchema;
            }

            return false;
        }

        private bool IsSystemBlock(ISourceElement sourceElement)
        {
            if (sourceElement.IsCall)
            {
                IFBlock calledBlock = sourceElement.CalledBlock;
                // Frame blocks outside the Driver group count as system blocks only when the
                // extension implements IFFrameBlock.
                return calledBlock.FBlockExtension.Role == BlockMainRole.F_FRAME_BLOCK && calledBlock.FBlockExtension.Group != BlockGroup.Driver &&
                       calledBlock.FBlockExtension is IFFrameBlock;
            }

            return false;
        }

        /// <summary>
        /// An access counts as local only if it is interface access that is neither multi-instance
        /// nor DB block access. For example, an interface access into a multi-instance DB gives
        /// false here and true in IsGlobalDBAccess.
        /// </summary>
        protected bool IsLocalAccess(IIdentDataAccess identDataAccess)
        {
            // The following check relies on the fact that in WELRATOR Safety the access to DB (also Multi-Instance) 
            // and interface is represented by an IInterfacIdentWrapper in the context of the FOM.
            return identDataAccess.IsInterfaceAccess && IsMultiInstanceAccess(identDataAccess) == false && identDataAccess.IsDBBlockAccess == false;
        }

        protected bool IsGlobalDBAccess(IIdentDataAccess identDataAccess)
        {
            // Any one of the three conditions is enough. Multi-instance and DB block accesses
            // therefore always count as global and never as local, even when they are also
            // interface accesses.
            return identDataAccess.IsGlobalAccess || IsMultiInstanceAccess(identDataAccess) || identDataAccess.IsDBBlockAccess;
        }

        private bool IsMultiInstanceAccess(IIdentDataAccess identDataAccess)
        {
            // The as cast yields null for accesses of other types, so those are treated as not
            // multi-instance.
            IDbAccessIdentDataAccess dbIdentDataAccess = identDataAccess as IDbAccessIdentDataAccess;

            return dbIdentDataAccess != null && dbIdentDataAccess.IsMultiInstAccess;
        }
    }
}
