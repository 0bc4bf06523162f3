/*
 * Temp B-signature description that creates a fresh temp signature for every create parameter and
 * stores it as a one-element B-signature value. Unless a subclass turns
 * AssignBasicBlockCurrentSignature off, the new signature is also recorded as the current
 * signature of the description's interface value at the end of the current basic block.
 * Notifications with an empty value are ignored. Non-empty ones must hold exactly one signature,
 * because Single throws otherwise.
 */
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature
{
	internal class PureTempBSignatureAssignerDescription : TempBSignatureAssignerDescriptionBase
	{
		protected virtual bool AssignBasicBlockCurrentSignature => true;

		public PureTempBSignatureAssignerDescription(ICodedProtectionValueFactory codedProtectionValueFactory, ITempBSignatureCreator tempBSignatureCreator, IInterfaceValue interfaceValue)
			: base(codedProtectionValueFactory, tempBSignatureCreator, interfaceValue)
		{
		}

		public override void AssignCreateSignature(IBSignatureAssignerState assignerState, IBSignatureParameter parameter)
		{
			// LastAssignedParameter is updated before the new signature is created and assigned.
			LastAssignedParameter = parameter;
			IBSignature value = CreateNewTempSignature(assignerState, parameter);
			parameter.Value = CodedProtectionValueFactory.CreateBSignatureValue(new IBSignature[1] { value });
			if (AssignBasicBlockCurrentSignature)
			{
				assignerState.CurrentBasicBlock.AtEnd.SetCurrentBSignatureOf(InterfaceValue, value);
			}
		}

		public override void NotifyCurrentSignatureChanged(IBSignatureAssignerState assignerState, IBSignatureParameter parameter)
		{
			// An empty value leaves both the basic block and LastAssignedParameter unchanged.
			if (parameter.Value.BSignatures.Any())
			{
				if (AssignBasicBlockCurrentSignature)
				{
					assignerState.CurrentBasicBlock.AtEnd.SetCurrentBSignatureOf(InterfaceValue, parameter.Value.BSignatures.Single());
				}
				LastAssignedParameter = parameter;
			}
		}
	}
}
