/*
 * Holds a B signature value computed on demand and never persisted: its type is always FB, its
 * name empty, its temp index zero and it has no array qualifier, so only the value differs between
 * instances.
 */
using System.Diagnostics;
using System.Globalization;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature
{
	[DebuggerDisplay("SignatureType:{SignatureType} Value:{BSignature}")]
	internal class TransientFBSignature : IBSignature
	{
		public string SignatureName => string.Empty;

		public FailsafeBSignatureType SignatureType => FailsafeBSignatureType.FB;

		public int TempIndex => 0;

		public IArrayQualifier ArrayQualifier => global::Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.ArrayQualifier.NoArrayQualifier;

		public int BSignatureValue { get; }

		/// <summary>
		/// Uses the invariant culture so the text does not depend on the machine's locale, e.g. -5
		/// gives "-5".
		/// </summary>
		public string BSignature => BSignatureValue.ToString(CultureInfo.InvariantCulture);

		public TransientFBSignature(int bSignatureValue)
		{
			BSignatureValue = bSignatureValue;
		}
	}
}
