/*
 * Handles a jump cut point by registering the jump in the variable context state. When that
 * registration reports a backward jump, the correction range section with the same correction
 * label name is located and passed to the injected correction transition first. The jump's own
 * read and write elements are added afterwards, in both cases.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
	internal class JumpCutPointContextGroupTransition : GlobalContextGroupTransitionBase<IJumpGlobalContextGroup>
	{
		private readonly IGlobalContextGroupTransition m_CorrectionBlockContextGroupTransition;

		public JumpCutPointContextGroupTransition(Func<IGlobalContextGroup, bool> handlesContextGroup, IGlobalContextGroupTransition correctionBlockContextGroupTransition, IGlobalTreeFactory globalTreeFactory, IInterfaceValueFactory interfaceValueFactory, ICodedTree codedTree) : base(handlesContextGroup, globalTreeFactory, interfaceValueFactory, codedTree)
		{
			m_CorrectionBlockContextGroupTransition = correctionBlockContextGroupTransition;
		}

		protected override void Transform(IVariableContextState variableContextState, IBlockContextGroup blockContextGroup, IGlobalFProgramCallContext callContext, IJumpGlobalContextGroup jumpContextGroup)
		{
			if (variableContextState == null)
			{
				throw new ArgumentNullException("variableContextState");
			}
			// RegisterJump is always called, and only a backward result triggers the correction
			// step, so forward jumps get their correction when their label is registered.
			if (variableContextState.RegisterJump(jumpContextGroup, callContext) == JumpLabelDirection.Backwards)
			{
				ICorrectionBlockContextGroup contextGroup = GetLabelNameMatchingSectionFor<IJumpGlobalContextGroup, ICorrectionBlockContextGroup>(jumpContextGroup, GlobalContextGroupType.JumpCorrectionRange, blockContextGroup);
				m_CorrectionBlockContextGroupTransition.Transform(variableContextState, blockContextGroup, contextGroup, callContext);
			}
			// The jump's elements are added after any backward correction, so its reads see the
			// state that the correction leaves.
			AddElements(variableContextState, jumpContextGroup, callContext);
		}
	}
}
