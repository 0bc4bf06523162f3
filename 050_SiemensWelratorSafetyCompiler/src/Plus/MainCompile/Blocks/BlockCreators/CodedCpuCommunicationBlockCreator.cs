/*
 * Handles plains whose library block the failsafe library identifies as a CPU communication system
 * block. No separate coded is built for them: CreateFrom returns the plain object itself, cast to
 * a coded block, and asks the interface update state to refresh that block. A plain is recognised
 * by the VersionGuid of its library block. For an instance data block, that library block comes
 * from its function block's extension; for any other plain, it is the plain itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks.BlockCreators
{
    internal class CodedCpuCommunicationBlockCreator : NoCodedNeededCreator
    {
        private readonly IFailsafeLibraryService m_FailsafeLibraryService;
    	private readonly IInterfaceUpdateState m_InterfaceUpdateState;
        public CodedCpuCommunicationBlockCreator(IFailsafeLibraryService failsafeLibraryService, IInterfaceUpdateState interfaceUpdateState)
        {
            if (failsafeLibraryService == null)
            {
                throw new ArgumentNullException("failsafeLibraryService");
            }

            m_FailsafeLibraryService = failsafeLibraryService;
		    m_InterfaceUpdateState = interfaceUpdateState;
    	}

        public override IEnumerable<IFCodedBlock> CreateFrom(IFPlainBlock plainBlock)
        {
            Collection<IFCodedBlock> result = new Collection<IFCodedBlock>();
            // The plain extension is returned as its own coded, so callers get a one-element list
            // that holds the same object.
            result.Add((IFCodedBlock)plainBlock);
            m_InterfaceUpdateState.UpdateBlock(plainBlock.FBlock);
            return result;
        }

        public override bool HandlesPlain(IFPlainBlock plainBlock)
        {
            var idb = plainBlock.FBlock as IFInstanceDataBlock;
            // An instance data block is judged by the block it instantiates, so an IDB of a
            // communication FB is handled as well.
            IFLibraryBlock library = idb != null ? idb.FunctionBlock.FBlockExtension as IFLibraryBlock : plainBlock as IFLibraryBlock;
            return library != null && m_FailsafeLibraryService.SystemBlocks.IsCommunicationBlock(library.VersionGuid);
        }
    }
}
