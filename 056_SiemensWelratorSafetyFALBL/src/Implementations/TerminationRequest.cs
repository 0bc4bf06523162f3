/*
 * Wraps another ITerminationRequest and forwards RequestTermination to it. Any exception from the
 * inner call becomes a false result.
 */
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;

namespace Siemens.Welrator.Safety.F_AL.BL.Implementations
{
    public class TerminationRequest : ITerminationRequest
    {
        ITerminationRequest _terminationRequest;

        public TerminationRequest(ITerminationRequest terminationRequest)
        {
            _terminationRequest = terminationRequest;
        }

        public bool RequestTermination()
        {
            try
            {
                return _terminationRequest.RequestTermination();
            }
            catch
            {
                // This also covers a null inner instance. Callers cannot tell an exception apart
                // from a refused termination.
                return false;
            }
        }
    }
}
