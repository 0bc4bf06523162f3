/*
 * Declares the common contract returning a 32-bit signature for an F-object, optionally for a
 * connection. The caching flag defaults to true.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService
{
	using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

	public interface ISignatureCalculator
    {
        uint Calculate(IFObject fObject, bool useCachingIfPossible = true);
        uint Calculate(IFObject fObject, IFailsafeConnection connection, bool useCachingIfPossible = true);
    }
}
