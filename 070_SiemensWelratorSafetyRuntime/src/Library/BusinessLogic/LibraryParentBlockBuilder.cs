/*
 * Builds a LibraryParentBlock for a block extension. It finds, through the PLC library of the
 * target facade, the library instruction behind the block's core object, and hands that
 * instruction's proxy data to the object factory as a failsafe library instruction.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
    internal class LibraryParentBlockBuilder : ILibraryParentBlockBuilder
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        private IIecplTargetPublicFacade IecplTargetPublicFacade { get; }

        public LibraryParentBlockBuilder(
            IFailsafeObjectFactory failsafeObjectFactory,
            IIecplTargetPublicFacade iecplTargetPublicFacade)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory;
            IecplTargetPublicFacade = iecplTargetPublicFacade;
        }

        public LibraryParentBlock Build(IFBlockExtension childBlock)
        {
            return new LibraryParentBlock(childBlock, GetFailsafeLibraryInstruction(childBlock));
        }

        private IFailsafeLibraryInstruction GetFailsafeLibraryInstruction(IFBlockExtension childBlock)
        {
            var core = childBlock.ExtractEncapsulatedCoreObject();
            // The direct cast throws if the lookup yields some other object; a null lookup result
            // instead flows through the null-conditional call below.
            var iecplInstruction = (VelvoTroLibInstruction)IecplTargetPublicFacade.GetTargetInfo(core).PlcLibrary
                .LookupInLibrary(new LookupByLibObject(core), null);

            // When no instruction is found, the factory receives null; if it then returns null,
            // the LibraryParentBlock constructor throws ArgumentNullException.
            return m_FailsafeObjectFactory.Create<IFailsafeLibraryInstruction>((ICoreObject)iecplInstruction?.GetService(typeof(IECPLInstructionProxyData)));
        }
    }
}
