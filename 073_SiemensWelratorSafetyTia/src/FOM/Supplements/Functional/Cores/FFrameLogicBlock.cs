/*
 * Represents the frame-logic role of a fail-safe block; it adds nothing to FBlockExtension and
 * only enforces at construction that the identity's role is FrameLogic.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
	using System;

	using Siemens.Welrator.Safety.Interface;
	using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

	internal class FFrameLogicBlock : FBlockExtension, IFFrameBlock
	{
		public FFrameLogicBlock(FunctionalBlockData functionalBlockData)
			: base(functionalBlockData)
		{
			if (functionalBlockData.FBlockIdentity.Role != BlockMainRole.FrameLogic)
			{
				throw new ArgumentException($"A block of this type must have block role {BlockMainRole.FrameLogic}.");
			}
		}
	}
}
