/*
 * Builds the identifier wrappers the functional signature uses for blocks, library instructions,
 * multi-instances, labels and constants. Block requests go through a CreationHandler that each
 * subclass fills in InitDecisionLogic, which runs lazily on first use. Instruction requests search
 * the failsafe program of the CPU given at construction for a library block whose version GUID
 * matches the instruction. Subclasses also supply the role filter for that search and the test
 * that admits a block to the system-block path. They may reuse the protected Is... classifiers and
 * wrapper creators as their rules.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Common.DOLExternal.FailsafeExceptions;
using Siemens.Welrator.Safety.Common.ShellExternal;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// Class for the correct creation of IdentWrapper based on the given offline block
    /// decision logic is encapsulated in CreationHandlers !
    /// </summary>
    internal abstract class BaseIdentWrapperFactory : IIdentWrapperFactory
    {
        /// <summary>
        /// CPU whose failsafe program is searched when an instruction is resolved to its library
        /// block; set once in the constructor and never null afterwards.
        /// </summary>
        private readonly IFCpu m_FCpu;
        /// <summary>
        /// Supplies the library version GUID stored in the library block and library call wrappers;
        /// protected so subclasses can use it in their rules.
        /// </summary>
        protected readonly ILibElementGuidExtractor m_LibElementGuidExtractor;
        /// <summary>
        /// Protected so the subclass's InitDecisionLogic can assign it; the methods here read it
        /// through the CreationHandler property, never directly.
        /// </summary>
        protected CreationHandler<IOfflineBlockBase, IIdentWrapper> m_CreationHandler;

        /// <summary>
        /// Defers InitDecisionLogic to the first request, so the abstract method is not invoked
        /// from the base constructor before the derived constructor has run. If InitDecisionLogic
        /// leaves the field null, the getter calls it again on every access and returns null.
        /// </summary>
        private CreationHandler<IOfflineBlockBase, IIdentWrapper> CreationHandler
        {
            get
            {
                if (m_CreationHandler == null)
                {
                    InitDecisionLogic();
                }

                return m_CreationHandler;
            }
        }

        /// <summary>
        /// Both dependencies are required; null for either throws ArgumentNullException before any
        /// field is assigned.
        /// </summary>
        protected BaseIdentWrapperFactory(IFCpu cpu, ILibElementGuidExtractor libElementguidExtractor)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException("cpu");
            }

            if (libElementguidExtractor == null)
            {
                throw new ArgumentNullException("libElementguidExtractor");
            }

            m_FCpu = cpu;
            m_LibElementGuidExtractor = libElementguidExtractor;
        }

        /// <summary>
        /// Returns whatever wrapper the subclass's decision rules produce for the block; if none
        /// yields one, throws FunctionalSignatureException naming the block.
        /// </summary>
        public IIdentWrapper GetIdentWrapperSurrogate(IOfflineBlockBase accessedBlock)
        {
            IIdentWrapper identWrapper;

            if (CreationHandler.TryCreateTarget(accessedBlock, out identWrapper))
            {
                return identWrapper;
            }

            throw new FunctionalSignatureException("Could not find appropriate IdentWrapperSurrogate for block " + accessedBlock.Name);
        }

        /// <summary>
        /// Bypasses the decision rules: a block passes only if the subclass's
        /// IsSystemRelevantLibraryBlock accepts it, and is then wrapped as a library block with its
        /// version GUID; anything else throws.
        /// </summary>
        public IIdentWrapper GetIdentWrapperSurrogateForSystemBlock(IOfflineBlockBase accessedBlock)
        {
            if (IsSystemRelevantLibraryBlock(accessedBlock))
            {
                // jetzt nur noch Libel in Frage kommen
                return CreateBlockBasedLibrarySystemBlockIdentWrapper(accessedBlock);
            }

            throw new FunctionalSignatureException("Could not find appropriate IdentWrapperSurrogate for block " + accessedBlock.Name);

        }

        /// <summary>
        /// Each call resolves the instruction to its library block again by scanning the failsafe
        /// program; nothing is cached between calls.
        /// </summary>
        public IIdentWrapper GetIdentWrapperSurrogate(IInstruction instruction)
        {
            return new LibCallIdentWrapper(GetLibBlockFromInstruction(instruction));
        }

        /// <summary>
        /// This and the label and constant methods below wrap their argument in a new wrapper on
        /// every call, with no lookup or validation.
        /// </summary>
        public IIdentWrapper GetIdentWrapperSurrogateForCalledMultiInstance(string multiInstanceMemberName)
        {
            return new InstanceDBCallIdentWrapper(multiInstanceMemberName);
        }

        public IIdentWrapper GetIdentWrapperSurrogateForLabel(string labelName)
        {
            return new LabelIdentWrapper(labelName);
        }

        public IIdentWrapper GetIdentWrapperSurrogateForConstant(TypeClass operandType, string constantValue)
        {
            return new ConstantIdentWrapper(operandType, constantValue);
        }

        protected abstract void InitDecisionLogic();
        
        /// <summary>
        /// True only for an IFBlock of library origin with role PL or UppL and group None; any
        /// other object, including null, gives false.
        /// </summary>
        protected bool IsLibraryBlock(IOfflineBlockBase block)
        {
            var fBlock = block as IFBlock;

            if (fBlock != null
                && fBlock.FBlockExtension.Origin == BlockOrigin.Library
                && (fBlock.FBlockExtension.Role == BlockMainRole.PL || fBlock.FBlockExtension.Role == BlockMainRole.UppL)
                && fBlock.FBlockExtension.Group == BlockGroup.None)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same library-origin test, but for role SysL with group None, which is what separates it
        /// from the CPU-Com and driver checks below.
        /// </summary>
        protected bool IsLibrarySystemBlock(IOfflineBlockBase block)
        {
            var fBlock = block as IFBlock;

            if (fBlock != null
                && fBlock.FBlockExtension.Origin == BlockOrigin.Library
                && fBlock.FBlockExtension.Role == BlockMainRole.SysL
                && fBlock.FBlockExtension.Group == BlockGroup.None)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Library-origin SysL block whose group is CpuCom; non-IFBlock input gives false.
        /// </summary>
        protected bool IsCpuComBlock(IOfflineBlockBase block)
        {
            var fBlock = block as IFBlock;

            if (fBlock != null
                && fBlock.FBlockExtension.Origin == BlockOrigin.Library
                && fBlock.FBlockExtension.Role == BlockMainRole.SysL
                && fBlock.FBlockExtension.Group == BlockGroup.CpuCom)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Library-origin SysL block whose group is either SF_PERIPH or Remote.
        /// </summary>
        protected bool IsLibraryDriverBlock(IOfflineBlockBase block)
        {
            var fBlock = block as IFBlock;

            if (fBlock != null
                && fBlock.FBlockExtension.Origin == BlockOrigin.Library
                && fBlock.FBlockExtension.Role == BlockMainRole.SysL
                && (fBlock.FBlockExtension.Group == BlockGroup.SF_PERIPH || fBlock.FBlockExtension.Group == BlockGroup.Remote))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates a BLibBlockIdentWrapper dependend on an system relevant FBlock
        /// Library Info of FBlock is mandatory
        /// </summary>
        /// <param name="block">Block to access</param>
        /// <returns>IdentWrapper for an system relevant programible library block</returns>
        protected virtual IIdentWrapper CreateBlockBasedLibrarySystemBlockIdentWrapper(IOfflineBlockBase block)
        {
            // Systeminterner Baustein des FailSafe-Programms wird verwendet

            // ermittlung der relevanten Library-Daten des Systembausteins
            var libelGuid = m_LibElementGuidExtractor.GetVersionGuidOfLibraryBlock((IFBlock)block);

            // Referenz(guid), Offline- und OnlineBaustein der Library
            var libraryBlockIdentWrapper = new LibBlockIdentWrapper(block, libelGuid);
            // Pairs the block itself with the GUID read above; the cast to IFBlock before it
            // throws for any block that is not an IFBlock, so callers pass only blocks a
            // classifier has accepted.
            return libraryBlockIdentWrapper;
        }

        /// <summary>
        /// Candidates are failsafe blocks whose origin equals the subclass's predicate Origin and
        /// whose library version GUID equals the instruction's VersionId.
        /// </summary>
        private IFLibraryBlock GetLibBlockFromInstruction(IInstruction instruction)
        {
            // Collect the failsafe blocks 
            var predicateIdentity = FilterPredicateForBlockFromInstruction();

            // ToList fixes the matches so they can be counted and then searched a second time.
            var identWrapperCollection = m_FCpu.FailsafeProgram.GetAllFBlocks().Where(
                t => t.FBlockExtension.Origin == predicateIdentity.Origin && IsVersionGuidEqual(t, (Guid)instruction.VersionId)).ToList();

            IFBlock libraryBlock = null;

            // Example: if two blocks share the GUID with roles A and B and the predicate asks for
            // B, the B block is taken. With exactly one match its role is not checked. With no
            // match, or several but none of the requested role, the method throws.
            if (identWrapperCollection.Count > 1)
            {
                // Special handling: CPU-Com interface (F-Test, F-RTG, ?) has got two

                libraryBlock = identWrapperCollection.FirstOrDefault(t => t.FBlockExtension.Role == predicateIdentity.Role);
            }
            else if (identWrapperCollection.Count == 1)
            {
                // got a library block
                libraryBlock = identWrapperCollection.First();
            }

            if (libraryBlock != null)
            {
                // IsVersionGuidEqual already required the chosen block's extension to be an
                // IFLibraryBlock, so this extension is present.
                return libraryBlock.GetFBlockExtension<IFLibraryBlock>();
            }

            throw new FunctionalSignatureException("Unable to get the library block with the name " + instruction.Name);
        }

        /// <summary>
        /// Blocks without a library extension never match, so non-library blocks drop out even when
        /// their origin passes the filter.
        /// </summary>
        private bool IsVersionGuidEqual(IFBlock fBlock, Guid instructionGuid)
        {
            if (fBlock.FBlockExtension is IFLibraryBlock)
            {
                var libraryBlock = (IFLibraryBlock)fBlock.FBlockExtension;

                return libraryBlock.VersionGuid.Equals(instructionGuid);
            }

            return false;
        }

        /// <summary>
        /// Same GUID lookup as the system-block creator, but yields a call wrapper; it is not
        /// virtual, and its casts throw for blocks that are not IFBlock.
        /// </summary>
        protected IIdentWrapper CreateBlockBasedLibraryCallIdentWrapper(IOfflineBlockBase block)
        {
            var libelGuid = m_LibElementGuidExtractor.GetVersionGuidOfLibraryBlock((IFBlock)block);

            return new LibCallIdentWrapper((IFBlock)block, libelGuid);
        }

        /// <summary>
        /// Supplies the Origin used to filter candidates and the Role used only to break ties when
        /// several blocks share a version GUID.
        /// </summary>
        protected abstract FBlockIdentity FilterPredicateForBlockFromInstruction();

        /// <summary>
        /// Sole gate for GetIdentWrapperSurrogateForSystemBlock; any block it accepts must be an
        /// IFBlock for the creator's cast to succeed.
        /// </summary>
        protected abstract bool IsSystemRelevantLibraryBlock(IOfflineBlockBase block);
    }
}
