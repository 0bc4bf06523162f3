/*
 * Gets the B-signature of an offline block, either from a library tracer B-signature description
 * or from a parameter name; both overloads return an IBSignature.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.FPlugin.Library.Data;
using Siemens.Welrator.Safety.Interface.FOM;


namespace Siemens.Welrator.Safety.FPlugin.Library.Strategies.Determiner
{
	internal interface IBSignatureDeterminer
	{
		IBSignature GetBSignature (IOfflineBlockBase blockBase, ILibraryTracerBSignatureDescription libraryTracerBSignatureDescription);

		IBSignature GetBSignature (IOfflineBlockBase blockBase, string parameterName);
	}
}
