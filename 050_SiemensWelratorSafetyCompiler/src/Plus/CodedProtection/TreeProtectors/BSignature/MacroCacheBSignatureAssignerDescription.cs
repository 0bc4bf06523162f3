/*
 * Temp B-signature description for the macro cache. Its interface value is built as the constant
 * "#MACRO_CACHE" of type MacroCacheValue_T. Turning off AssignBasicBlockCurrentSignature means
 * creates and notifications never record a current signature at the basic block's end. Reading the
 * current signature is refused with NotSupportedException.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature
{
	internal class MacroCacheBSignatureAssignerDescription : PureTempBSignatureAssignerDescription
	{
		private const string MACRO_CACHE_VARIABLE = "#MACRO_CACHE";

		private const TypeClass BSignatureOperandType = TypeClass.MacroCacheValue_T;

		/// <summary>
		/// With false, the inherited AssignCreateSignature and NotifyCurrentSignatureChanged still
		/// set the parameter value and LastAssignedParameter, but leave the basic block unchanged.
		/// </summary>
		protected override bool AssignBasicBlockCurrentSignature => false;

		public MacroCacheBSignatureAssignerDescription(ICodedProtectionValueFactory codedProtectionValueFactory, ITempBSignatureCreator tempBSignatureCreator, IInterfaceValueFactory interfaceValueFactory)
			: base(codedProtectionValueFactory, tempBSignatureCreator, interfaceValueFactory.CreateInterfaceValueForConstant("#MACRO_CACHE", TypeClass.MacroCacheValue_T))
		{
		}

		public override void AssignCurrentSignature(IBSignatureAssignerState assignerState, IBSignatureParameter parameter)
		{
			throw new System.NotSupportedException("It is not allowed to read cache bsignatures. It does not make any sense.");
		}
	}
}
