/*
 * Produces temporary B signatures for an interface value. It converts the value's qualifier to a
 * variable name, asks the identifier mapping factory for a mapping keyed by the instruction
 * block's block, that name, a temporary index and the parameter's range, and then gets or creates
 * the signature from that mapping. Private helpers work out a cross reference location from the
 * parameter's interface value. The location is set only when the value has a user pin with a plain
 * location, the block is not a temporarily frequency-converted coded block, and the value is not a
 * constant.
 */
using System;
using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature
{
	internal class TempBSignatureCreator : ITempBSignatureCreator
	{
		private readonly IQualifiersConvert m_QualifiersConvert;

		public TempBSignatureCreator(IIdentifierMappingFactory identifierMappingFactory, IQualifiersConvert qualifiersConvert)
		{
			m_QualifiersConvert = qualifiersConvert;
			if (identifierMappingFactory == null)
			{
				throw new ArgumentNullException("identifierMappingFactory");
			}
			if (qualifiersConvert == null)
			{
				throw new ArgumentNullException("qualifiersConvert");
			}
			IdentifierMappingFactory = identifierMappingFactory;
		}

		private IIdentifierMappingFactory IdentifierMappingFactory { get; }

		/// <summary>
		/// The caller chooses tempIndex; TempBSignatureAssignerDescriptionBase passes a counter
		/// that it increments on every call, so one variable's temporaries get the indices 0, 1, 2
		/// and so on.
		/// </summary>
		public IBSignature GetOrCreateTempSignature(IInterfaceValue interfaceValue, IBSignatureParameter bSignatureParameter, IInstructionBlock block, int tempIndex)
		{
			string varname = m_QualifiersConvert.Convert(interfaceValue.Qualifier);
			return CreateSignatureMapping(varname, bSignatureParameter, block, tempIndex).GetOrCreateBSignature();
		}

		private IIdentifierMappingToBSignature CreateSignatureMapping(string varname, IBSignatureParameter bSignatureParameter, IInstructionBlock block, int tempIndex)
		{
			TryResolveXRefLocation(bSignatureParameter, block, out var _);
			return IdentifierMappingFactory.CreateBSignatureMapping(block.Block, varname, tempIndex, bSignatureParameter.Range);
		}

		private void TryResolveXRefLocation(IBSignatureParameter parameter, IInstructionBlock instructionBlock, out Lang.CrossReference.DOLExternal.CrossRefLocation? location)
		{
			location = null;
			// Parameters without an interface parameter leave the location null.
			if (parameter.HasInterfaceParameter)
			{
				var interfaceParameter = parameter.InterfaceParameter;
				if (ValueHasXRefLocation(interfaceParameter) && XRefLocationIsValidForBSigAssignment(interfaceParameter, instructionBlock))
				{
					location = interfaceParameter.Value.AssociatedUserPin.PlainXrefLocation;
				}
			}
		}

		private bool XRefLocationIsValidForBSigAssignment(IInterfaceParameter interfaceParameter, IInstructionBlock instructionBlock)
		{
			// also important!
			// the caller-codeblocks interface has no read/write access and may be flag protected, but we do not want to touch thats B. SC37 and SC39 is the critical part
			if (instructionBlock.TryGetCodedBlock(out var codedBlock) && codedBlock.PlainBlock.Origin == BlockOrigin.TemporaryFrequencyConverted)
			{
				return false;
			}


			// Reached only when the block check passed, so a constant value is refused in any
			// block.
			return interfaceParameter.Value.ValueType != InterfaceValueType.Constant;
		}

		private bool ValueHasXRefLocation(IInterfaceParameter interfaceParameter)
		{
			// The conditions are checked in order, so the pin is only read when it exists and the
			// value is only read when present.
			return interfaceParameter.HasValue && interfaceParameter.Value.HasAssociatedUserPin && interfaceParameter.Value.AssociatedUserPin.HasPlainLocation;
		}
	}
}
