using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature
{
	/// <summary>
	/// The common base for each temp signature assigner.
	/// </summary>
	internal abstract class TempBSignatureAssignerDescriptionBase : ITempBSignatureAssignerDescription
	{
		/// <summary>
		/// Shared by every call through this description, so temp signatures for one interface
		/// value are numbered in call order.
		/// </summary>
		private readonly ITempBSignatureCreator m_TempBSignatureCreator;
		/// <summary>
		/// Starts at zero and only grows; each new temp signature request takes the next index, so
		/// the order of AssignCreateSignature calls decides which index a parameter gets.
		/// </summary>
		private int m_TempIndex;

		/// <summary>
		/// Initializes a new instance of the <see cref="TempBSignatureAssignerDescriptionBase"/> class.
		/// </summary>
		/// <param name="codedProtectionValueFactory">
		/// The factory for coded protection values.
		/// </param>
		/// <param name="tempBSignatureCreator">
		/// A creator for temporary signatures.
		/// </param>
		/// <param name="interfaceValue">
		/// The interface value which is connected to the signature.
		/// </param>
		protected TempBSignatureAssignerDescriptionBase(ICodedProtectionValueFactory codedProtectionValueFactory, ITempBSignatureCreator tempBSignatureCreator, IInterfaceValue interfaceValue)
		{
			if (codedProtectionValueFactory == null)
			{
				throw new ArgumentNullException("codedProtectionValueFactory");
			}
			if (tempBSignatureCreator == null)
			{
				throw new ArgumentNullException("tempBSignatureCreator");
			}
			if (interfaceValue == null)
			{
				throw new ArgumentNullException("interfaceValue");
			}
			CodedProtectionValueFactory = codedProtectionValueFactory;
			m_TempBSignatureCreator = tempBSignatureCreator;
			InterfaceValue = interfaceValue;
			m_TempIndex = 0;
		}

		/// <summary>
		/// Gets the interface value which is connected to the signature.
		/// </summary>
		protected IInterfaceValue InterfaceValue { get; private set; }

		/// <summary>
		/// Gets the value factory for coded protection.
		/// </summary>
		protected ICodedProtectionValueFactory CodedProtectionValueFactory { get; private set; }

		/// <summary>
		/// Gets or sets the last <see cref="IBSignatureParameter"/> which was assigned.
		/// </summary>
		protected IBSignatureParameter LastAssignedParameter { get; set; }

		/// <summary>
		/// Assigns the current temporary signature into the parameter.
		/// </summary>
		/// <param name="assignerState">
		/// The state of the currently assigned block.
		/// </param>
		/// <param name="parameter">
		/// The parameter to be assigned current.
		/// </param>
		public virtual void AssignCurrentSignature(IBSignatureAssignerState assignerState,
			IBSignatureParameter parameter)
		{
			// With nothing assigned yet, the parameter takes the signature the current basic block
			// holds at its end for this variable. Otherwise it is beamed from the last assigned
			// parameter.
			if (LastAssignedParameter == null)
			{
				// Needs parameter.InterfaceParameter to be set; this path is reached only for
				// parameters that have one, or for a cache description whose subclass sets
				// LastAssignedParameter.
				IBSignature signature = assignerState.CurrentBasicBlock.AtEnd
					.GetCurrentBSignatureOf(parameter.InterfaceParameter.Value);
				parameter.Value = CodedProtectionValueFactory.CreateBSignatureValue(signature);
				// Subclasses record the new current signature here, so later Current requests see
				// it.
				NotifyCurrentSignatureChanged(assignerState, parameter);
			}
			else
			{
				// Only the last assigned parameter is used; earlier assignments are not consulted.
				CreateBeamedBSignature(parameter, LastAssignedParameter);
			}
		}

		/// <summary>
		/// Assigns a new temporary signature to the parameter.
		/// </summary>
		/// <param name="assignerState">
		/// The state of the currently assigned block.
		/// </param>
		/// <param name="parameter">
		/// The parameter to be assigned.
		/// </param>
		public abstract void AssignCreateSignature(IBSignatureAssignerState assignerState,
			IBSignatureParameter parameter);

		/// <summary>
		/// To be invoked when the current signature is changed.
		/// </summary>
		/// <param name="assignerState">
		/// The state of the currently assigned block.
		/// </param>
		public abstract void NotifyCurrentSignatureChanged(IBSignatureAssignerState assignerState,
			IBSignatureParameter parameter);

		/// <summary>
		/// Creates a new temporary signature.
		/// </summary>
		/// <param name="assignerState">
		/// The state of the currently assigned block.
		/// </param>
		/// <param name="parameter">
		/// The <see cref="IBSignatureParameter"/> to create the new signature.
		/// </param>
		/// <returns>
		/// The new <see cref="IBSignature"/>.
		/// </returns>
		protected IBSignature CreateNewTempSignature(IBSignatureAssignerState assignerState, IBSignatureParameter parameter)
		{
			// Post-increment: the first call passes 0, the second 1, and so on, even when the
			// creator returns an existing signature for that index.
			return m_TempBSignatureCreator.GetOrCreateTempSignature(InterfaceValue, parameter, assignerState.CurrentBlock, m_TempIndex++);
		}

		/// <summary>
		/// The argument names are reversed in meaning: "from" receives the value, "to" is the
		/// source it is beamed from.
		/// </summary>
		private void CreateBeamedBSignature(IBSignatureParameter from, IBSignatureParameter to)
		{
			from.Value = CodedProtectionValueFactory.CreateBeamedBSignatureValue(to);
		}
	}
}
