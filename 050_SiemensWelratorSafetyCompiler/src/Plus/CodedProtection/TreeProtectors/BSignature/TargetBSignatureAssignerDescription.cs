/*
 * Temp B-signature description that gives each create parameter one fixed target signature. Before
 * a new create, the previous parameter loses the target if it still holds it and a notification
 * has not blocked the update. It then gets a new temp signature, registered at the end of the
 * basic block where it was assigned. Only the most recent create therefore keeps the target.
 * NotifyCurrentSignatureChanged records the notified parameter and clears the update flag. The
 * next create then leaves that parameter's signature alone and sets the flag again.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature
{
	internal class TargetBSignatureAssignerDescription : TempBSignatureAssignerDescriptionBase, ITempBSignatureAssignerDescription
	{
		private readonly IBSignature m_TargetSignature;

		/// <summary>
		/// The block where LastAssignedParameter got its signature, so that a later replacement is
		/// registered at that block's end rather than at the current one.
		/// </summary>
		private IBasicBlock m_LastBasicBlock;

		/// <summary>
		/// Starts true. A notification sets it to false, and the next create sets it back to true
		/// after it calls UpdateLastSignature.
		/// </summary>
		private bool m_AllowUpdateLastSignature = true;

		public TargetBSignatureAssignerDescription(ICodedProtectionValueFactory codedProtectionValueFactory, ITempBSignatureCreator tempBSignatureCreator, IInterfaceValue interfaceValue, IBSignature targetSignature)
			: base(codedProtectionValueFactory, tempBSignatureCreator, interfaceValue)
		{
			if (targetSignature == null)
			{
				throw new ArgumentNullException("targetSignature");
			}
			m_TargetSignature = targetSignature;
		}

		public override void AssignCreateSignature(IBSignatureAssignerState assignerState, IBSignatureParameter parameter)
		{
			UpdateLastSignature(assignerState);
			m_AllowUpdateLastSignature = true;
			LastAssignedParameter = parameter;
			m_LastBasicBlock = assignerState.CurrentBasicBlock;
			SetValueAndRegisterAtBasicBlock(parameter, m_TargetSignature, assignerState.CurrentBasicBlock);
		}

		private void UpdateLastSignature(IBSignatureAssignerState assignerState)
		{
			// Single throws if the last parameter's value does not hold exactly one signature.
			if (m_AllowUpdateLastSignature && LastAssignedParameter != null && LastAssignedParameter.Value.BSignatures.Single().Equals(m_TargetSignature))
			{
				IBSignature signature = CreateNewTempSignature(assignerState, LastAssignedParameter);
				SetValueAndRegisterAtBasicBlock(LastAssignedParameter, signature, m_LastBasicBlock);
			}
		}

		private void SetValueAndRegisterAtBasicBlock(IBSignatureParameter parameter, IBSignature signature, IBasicBlock basicBlockToSet)
		{
			parameter.Value = CodedProtectionValueFactory.CreateBSignatureValue(new IBSignature[1] { signature });
			// Registers under the description's own interface value, not the parameter's.
			basicBlockToSet.AtEnd.SetCurrentBSignatureOf(InterfaceValue, signature);
		}

		public override void NotifyCurrentSignatureChanged(IBSignatureAssignerState assignerState, IBSignatureParameter parameter)
		{
			if (parameter.Value.BSignatures.Any())
			{
				UpdateLastSignature(assignerState);
				m_AllowUpdateLastSignature = false;
				LastAssignedParameter = parameter;
				m_LastBasicBlock = assignerState.CurrentBasicBlock;
				// Unlike the create path, this registers under the parameter's own interface
				// value.
				assignerState.CurrentBasicBlock.AtEnd.SetCurrentBSignatureOf(parameter.InterfaceParameter.Value, parameter.Value.BSignatures.Single());
			}
		}
	}
}
