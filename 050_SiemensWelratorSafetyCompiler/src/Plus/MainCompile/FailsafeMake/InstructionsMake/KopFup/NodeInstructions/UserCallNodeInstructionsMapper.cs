/*
 * Maps a user block call node by passing all of its constructor arguments unchanged to
 * CallNodeInstructionsMapperBase.
 */
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.Entities;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.NodeInstructions {
	/// <summary>
	/// Adds no members of its own, so its mapping behaviour is entirely that of its base class.
	/// </summary>
	internal sealed class UserCallNodeInstructionsMapper : CallNodeInstructionsMapperBase {
		public UserCallNodeInstructionsMapper(IFNode fNode, IFMakeBlFactory fMakeBlFactory, 
			IInstructionBlock fCodedSystemBlock, IFailsafeLibraryService failsafeLibraryService, IContactInformations contactInformations) 
			: base(fNode, fMakeBlFactory, fCodedSystemBlock, failsafeLibraryService, contactInformations) {
		}
	}
}
