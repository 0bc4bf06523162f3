/*
 * Maps each listed functional element type to a fixed pair of mask values and answers lookups by
 * type, falling back to a default for unlisted types. The table is static and is built once, when
 * the class is first used. Every instance shares it, and the shown code only reads it after that,
 * so the same type always yields the same entry. Callers create an instance and call
 * GetSignatureMaskByType.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
	using System.Collections.Generic;

	/// <summary>
	/// Provides the valid signature calculation masks per functional element type.
	/// </summary>
	internal class ValidSignatures
	{
		/// <summary>
		/// this dictionary represents the valid signature calculation masks related to the each single functional element signature.
		/// </summary>
		static readonly Dictionary<FunctionalElementType, SignatureValidity> s_ValidSignatures
			= new Dictionary<FunctionalElementType, SignatureValidity>
			  {
				  { FunctionalElementType.Undefined, new SignatureValidity(128, 0) },
				  { FunctionalElementType.Runtimegroup, new SignatureValidity(1624144, 1622016) },
				  { FunctionalElementType.FOB, new SignatureValidity(460880, 0) },
				  { FunctionalElementType.FProgram, new SignatureValidity(63504, 49152) },
				  { FunctionalElementType.GlobalReference, new SignatureValidity(2576, 0) },
				  { FunctionalElementType.DedicatedReference, new SignatureValidity(3840, 0) },
				  { FunctionalElementType.CodeBlock, new SignatureValidity(460920, 0) },
				  { FunctionalElementType.LibCodeBlock, new SignatureValidity(136, 0) },
				  { FunctionalElementType.CodedLibrarySourceBlock, new SignatureValidity(152, 0) },
				  { FunctionalElementType.DataBlock, new SignatureValidity(84, 0) },
				  { FunctionalElementType.InputLocal, new SignatureValidity(16, 0) },
				  { FunctionalElementType.InputRef, new SignatureValidity(16, 0) },
				  { FunctionalElementType.DBReadAccess, new SignatureValidity(80, 0) },
				  { FunctionalElementType.Macro, new SignatureValidity(144, 0) },
				  { FunctionalElementType.InvokeLib, new SignatureValidity(146, 0) },
				  { FunctionalElementType.InvokeBlock, new SignatureValidity(146, 0) },
				  { FunctionalElementType.InvokeLibCommBlock, new SignatureValidity(146, 0) },
				  { FunctionalElementType.DBState, new SignatureValidity(16, 0) },
				  { FunctionalElementType.Label, new SignatureValidity(80, 0) },
				  { FunctionalElementType.Jump, new SignatureValidity(80, 0) },
				  { FunctionalElementType.Flow, new SignatureValidity(80, 0) },
				  { FunctionalElementType.ImpactData, new SignatureValidity(16, 0) },
				  { FunctionalElementType.DBStateImpact, new SignatureValidity(16, 0) },
				  { FunctionalElementType.OutputLocal, new SignatureValidity(16, 0) },
				  { FunctionalElementType.OutputRef, new SignatureValidity(16, 0) },
				  { FunctionalElementType.ReferenceObject, new SignatureValidity(115, 0) },
				  { FunctionalElementType.DBStateReferenceObject, new SignatureValidity(113, 0) },
				  { FunctionalElementType.ProxyObject, new SignatureValidity(255, 0) },
				  { FunctionalElementType.TabOperand, new SignatureValidity(16, 0) },
				  { FunctionalElementType.CalledBlock, new SignatureValidity(146, 0) },
				  { FunctionalElementType.SystemBlocks, new SignatureValidity(2048, 0) },
				  { FunctionalElementType.SystemCodeBlock, new SignatureValidity(2048, 0) },
				  { FunctionalElementType.SystemDataBlock, new SignatureValidity(2048, 0) },
				  { FunctionalElementType.Neutral, new SignatureValidity(112, 0) },
				  { FunctionalElementType.CompileSignatureCodeBlock, new SignatureValidity(458904, 0) },
				  { FunctionalElementType.InvokeSystemBlock, new SignatureValidity(146, 0) },
				  { FunctionalElementType.IoWirings, new SignatureValidity(2048, 0) },
				  { FunctionalElementType.Group, new SignatureValidity(2064, 0) },
				  { FunctionalElementType.Operation, new SignatureValidity(2064, 0) },
				  { FunctionalElementType.Operator, new SignatureValidity(2064, 0) },
				  { FunctionalElementType.Operand, new SignatureValidity(2064, 0) },
				  { FunctionalElementType.UserKnowHowProtectionBlock, new SignatureValidity(460920, 0) },
				  { FunctionalElementType.RestoredReferenceObject, new SignatureValidity(115, 0) },
				  { FunctionalElementType.FCommunicationsContainer, new SignatureValidity(51200, 51200) },
				  { FunctionalElementType.FCommunication, new SignatureValidity(51200, 0) },
				  { FunctionalElementType.FOpcUaRootContainer, new SignatureValidity(526336, 526336) },
				  { FunctionalElementType.FOpcUaProviderContainer, new SignatureValidity(526336, 526336) },
				  { FunctionalElementType.FOpcUaProvider, new SignatureValidity(526336, 0) },
				  { FunctionalElementType.FOpcUaConsumerContainer, new SignatureValidity(526336, 526336) },
				  { FunctionalElementType.FOpcUaConsumer, new SignatureValidity(526336, 0) },
				  { FunctionalElementType.FModuleInitDataContainer, new SignatureValidity(1050624, 1050624) },
				  { FunctionalElementType.FModuleInitData, new SignatureValidity(1050624, 1048576) }
			  };

		/// <summary>
		/// Returns the signature mask by functional element type.
		/// </summary>
		/// <param name="feType">a functional element type.</param>
		/// <returns>a signature mask.</returns>
		public SignatureValidity GetSignatureMaskByType(FunctionalElementType feType)
		{
			// The key is checked first because the Dictionary indexer throws KeyNotFoundException
			// for a missing key. Guarded this way, the method never throws for an unlisted type.
			// It returns the fallback below instead.
			if (s_ValidSignatures.ContainsKey(feType))
			{
				// Found types return their own table entry unchanged. For example,
				// FunctionalElementType.FProgram yields the entry built from 63504 and 49152, and
				// FCommunication yields the one built from 51200 and 0. Several types share the
				// same numbers, such as the invoke types, which all use 146 and 0. Each of them
				// still has its own key, so changing one entry leaves the others untouched.
				return s_ValidSignatures[feType];
			}
			else
			{
				// Only types without a key reach this branch. FunctionalElementType.Undefined has
				// its own key, built from 128 and 0, so it returns that entry and never reaches
				// this fallback. Any new type that needs a mask other than
				// SignatureValidity.Undefined must be added to the table.
				return SignatureValidity.Undefined;
			}
		}
	}
}
