/*
 * Tracer B-signature description extended with a tracer expectation type.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;


namespace Siemens.Welrator.Safety.FPlugin.Library.Data
{
	internal interface ILibraryTracerBSignatureDescription : ITracerBSignatureDescription
	{
		TracerExpectationType TracerExpectationType { get; }
	}
}
