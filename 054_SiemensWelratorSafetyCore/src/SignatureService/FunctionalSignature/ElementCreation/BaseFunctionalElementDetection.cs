/*
 * Maps a source element to a FunctionalElementType through a CreationHandler of predicate and
 * producer rules that the constructor fills once. DetectFunctionalElementType asks the handler for
 * a target and throws if it produces none. Subclasses decide how input and output contacts are
 * classified. Private helpers check the called block's F-block extension to tell communication,
 * driver and system blocks apart. Protected helpers classify identifier data accesses as local or
 * global for subclasses to use.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    /// <summary>
    /// Decides which type of FunctionalElement a SourceElement has to be
    /// </summary>
    internal abstract class BaseFunctionalElementDetection : IFunctionalElementDetection
    {
        /// <summary>
        /// Assigned only by InitDecisionLogic during construction, so it is ready before any
        /// detection call.
        /// </summary>
        private CreationHandler<ISourceElement, FunctionalElementType> m_CreationHandler;

        protected abstract FunctionalElementType DetectConcreteInputContact(ISourceElement sourceElement);
        protected abstract FunctionalElementType DetectConcreteOutputContact(ISourceElement sourceElement);

        /// <summary>
        /// The rules take the abstract contact methods as delegates, so each subclass override runs
        /// only when detection is called, not during this base constructor.
        /// </summary>
        protected BaseFunctionalElementDetection()
        {
            InitDecisionLogic();
        }

        public FunctionalElementType DetectFunctionalElementType(ISourceElement sourceElement)
        {
            FunctionalElementType FunctionalElementType;
            // The handler decides which rule applies; a false result means no rule produced a type
            // for this element.
            if(m_CreationHandler.TryCreateTarget(sourceElement, out FunctionalElementType))
            {
                return FunctionalElementType;
            }
            // The message embeds the element's string form so the failing element can be
            // identified.
            throw new FunctionalSignatureException($"Could not detect an appropriate FunctionalElementType for sourceElement {sourceElement}");
        }

        private void InitDecisionLogic()
        {
            m_CreationHandler = new CreationHandler<ISourceElement, FunctionalElementType>(9);
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement.IsInputContact, DetectConcreteInputContact);
            // Excluding input contacts splits contacts cleanly: input contacts go to
            // DetectConcreteInputContact and every other contact goes to
            // DetectConcreteOutputContact.
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement.IsContact && !sourceElement.IsInputContact, DetectConcreteOutputContact);
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement.IsCoil, sourceElement => FunctionalElementType.Macro);
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement.IsTab, sourceElement => FunctionalElementType.ProxyObject);
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement.IsTabOperand, sourceElement => FunctionalElementType.TabOperand);
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement.IsJump, sourceElement => FunctionalElementType.Jump);
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement.IsLabel, sourceElement => FunctionalElementType.Label);
            // An element matching IsCommunicationBlock is also a library call and so also
            // satisfies the InvokeLib rule below; which result wins depends on how the handler
            // chooses among matching rules.
            m_CreationHandler.AddDecisionRule(IsCommunicationBlock, sourceElement => FunctionalElementType.InvokeLibCommBlock);
            // Driver blocks and other frame-based system blocks both map to InvokeSystemBlock
            // through two separate predicates.
            m_CreationHandler.AddDecisionRule(IsDriverBlock, sourceElement => FunctionalElementType.InvokeSystemBlock);
            m_CreationHandler.AddDecisionRule(IsSystemBlock, sourceElement => FunctionalElementType.InvokeSystemBlock);
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement.IsUserCall, sourceElement => FunctionalElementType.InvokeBlock);
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement.IsLibraryCall, sourceElement => FunctionalElementType.InvokeLib);
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement.IsMacro, sourceElement => FunctionalElementType.Macro);
            m_CreationHandler.AddDecisionRule(sourceElement => sourceElement != null, sourceElement => FunctionalElementType.Undefined); // To prevent null reference on default handler
        }

        // Sonarqube disable S2325 'Make "IsCommunicationBlock" a static method' is not necessary, StyleCop does not allow both - StyleCop prefered
        private bool IsCommunicationBlock(ISourceElement sourceElement)
        {
            // The cast gives null when CalledBlock is not an IFBlock, and the first check then
            // returns false before FBlockExtension is touched.
            var blockExtension = sourceElement.CalledBlock as IFBlock;
            // All five conditions must hold: a library call, the F_Block role, System origin, the
            // CpuCom_Fb group and an extension that implements IFCpuComBlock.
            return blockExtension != null &&
                sourceElement.IsLibraryCall
                && blockExtension.FBlockExtension.Role == BlockMainRole.F_Block
                && blockExtension.FBlockExtension.Origin == BlockOrigin.System
                && blockExtension.FBlockExtension.Group == BlockGroup.CpuCom_Fb
                && blockExtension.FBlockExtension is IFCpuComBlock;
        }

        private bool IsDriverBlock(ISourceElement sourceElement)
        {
            // Unlike the communication check, any call qualifies here, not only a library call.
            var blockExtension = sourceElement.CalledBlock as IFBlock;
            return blockExtension != null && sourceElement.IsCall &&
                   blockExtension.FBlockExtension.Role == BlockMainRole.F_Block &&
                   blockExtension.FBlockExtension.Group == BlockGroup.Driver &&
                   blockExtension.FBlockExtension is IDriverSchema;
        }

        private bool IsSystemBlock(ISourceElement sourceElement)
        {
            var blockExtension = sourceElement.CalledBlock as IFBlock;
            // Requiring a group other than Driver makes this check and IsDriverBlock mutually
            // exclusive for the same element.
            return blockExtension != null && sourceElement.IsCall &&
                blockExtension.FBlockExtension.Role == BlockMainRole.F_Block &&
                blockExtension.FBlockExtension.Group != BlockGroup.Driver &&
                blockExtension.FBlockExtension is IFFrameBlock;
        }

        /// <summary>
        /// An interface access counts as local only if it goes neither through a multi-instance DB
        /// access nor to a DB block; otherwise IsGlobalDBAccess reports it.
        /// </summary>
        protected bool IsLocalAccess(IIdentDataAccess identDataAccess) => identDataAccess.IsInterfaceAccess 
                                                                            && !IsMultiInstanceAccess(identDataAccess)
                                                                            && !identDataAccess.IsDBBlockAccess;

        /// <summary>
        /// Any one of the three conditions is enough, so a multi-instance interface access is
        /// global, not local.
        /// </summary>
        protected bool IsGlobalDBAccess(IIdentDataAccess identDataAccess) => identDataAccess.IsGlobalAccess 
                                                                                || IsMultiInstanceAccess(identDataAccess) 
                                                                                 || identDataAccess.IsDBBlockAccess;
        // Sonarqube enable S2325 'Make "IsCommunicationBlock" a static method' is not necessary, StyleCop does not allow both - StyleCop prefered

        private bool IsMultiInstanceAccess(IIdentDataAccess identDataAccess)
        {
            // Accesses that are not DB accesses are never treated as multi-instance.
            var dbIdentDataAccess = identDataAccess as IDbAccessIdentDataAccess;
            return dbIdentDataAccess != null && dbIdentDataAccess.IsMultiInstAccess;
        }
    }
}
