// Stand-in for the host framework: reads the response extensions (further information a device returns with an answer)
// out of a response object.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class ResponseExtensionContainer : System.IDisposable
    {
        private Object m_ResponseObject;

        public Error SetObject(Object responseObject)
        {
            m_ResponseObject = responseObject;
            return responseObject == null ? new Error { CodeNumber = 1, DebugInfo = "No response object." } : new Error();
        }

        /// <summary>The response's extensions; a response of the stand-in, which reaches no device, has none.</summary>
        public Error GetResponseExtensions(ref ResponseExtension[] responseExtensions)
        {
            if (m_ResponseObject == null)
            {
                return new Error { CodeNumber = 1, DebugInfo = "No response object." };
            }
            responseExtensions = new ResponseExtension[0];
            return new Error();
        }

        public void Dispose()
        {
        }
    }
}
