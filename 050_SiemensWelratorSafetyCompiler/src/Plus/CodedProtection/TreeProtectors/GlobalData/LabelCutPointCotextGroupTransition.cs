/*
 * Handles a label cut point by registering it in the variable context state, which returns the
 * jumps tied to that label. Each returned jump's correction range section, matched by correction
 * label name, is passed to the injected correction transition. Only then are the label's own read
 * and write elements added.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
	internal class LabelCutPointCotextGroupTransition : GlobalContextGroupTransitionBase<ICutPointContextGroup>
	{
		private readonly IGlobalContextGroupTransition m_CorrectionBlockContextGroupTransition;

		public LabelCutPointCotextGroupTransition(Func<IGlobalContextGroup, bool> handlesContextGroup, IGlobalContextGroupTransition correctionBlockContextGroupTransition, IGlobalTreeFactory globalTreeFactory, IInterfaceValueFactory interfaceValueFactory, ICodedTree codedTree) : base(handlesContextGroup, globalTreeFactory, interfaceValueFactory, codedTree)
		{
			m_CorrectionBlockContextGroupTransition = correctionBlockContextGroupTransition;
		}

		protected override void Transform(IVariableContextState variableContextState, IBlockContextGroup blockContextGroup, IGlobalFProgramCallContext callContext, ICutPointContextGroup labelContextGroup)
		{
			if (variableContextState == null)
			{
				throw new ArgumentNullException("variableContextState");
			}
			// If registration returns no jumps, nothing is corrected. Each jump without exactly
			// one matching correction range section makes the lookup throw.
			foreach (IJumpGlobalContextGroup jump in variableContextState.RegisterLabel(labelContextGroup, callContext))
			{
				ICorrectionBlockContextGroup contextGroup = GetLabelNameMatchingSectionFor<IJumpGlobalContextGroup, ICorrectionBlockContextGroup>(jump, GlobalContextGroupType.JumpCorrectionRange, blockContextGroup);
				m_CorrectionBlockContextGroupTransition.Transform(variableContextState, blockContextGroup, contextGroup, callContext);
			}
			// The label's elements are recorded only after all corrections, so they build on the
			// corrected state.
			AddElements(variableContextState, labelContextGroup, callContext);
		}
	}
}
