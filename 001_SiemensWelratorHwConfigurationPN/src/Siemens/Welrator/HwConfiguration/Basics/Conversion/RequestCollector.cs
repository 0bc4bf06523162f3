using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.Basics.Conversion
{
    /// <summary>
    /// The hardware configuration's conversion request collector: keeps, by request type, the objects the converters of a
    /// conversion ask to be handled (each object once per type), as the requests the converters of that type
    /// (<see cref="IConfigObjectBasedConverter"/>) are handed at once.
    /// </summary>
    public sealed class RequestCollector : IRequestCollector
    {
        readonly Dictionary<string, List<IConversionRequest>> m_Requests = new Dictionary<string, List<IConversionRequest>>();

        /// <summary>Refused for no type or no object; an object asked for again under the same type is kept once.</summary>
        public bool AddRequest(string requestType, ICoreObject coreObject, string hint = null)
        {
            if (string.IsNullOrEmpty(requestType) || coreObject == null)
            {
                return false;
            }
            lock (m_Requests)
            {
                if (!m_Requests.TryGetValue(requestType, out List<IConversionRequest> requests))
                {
                    m_Requests[requestType] = requests = new List<IConversionRequest>();
                }
                if (!requests.Exists(request => ReferenceEquals(request.CoreObject, coreObject)))
                {
                    requests.Add(new Request(coreObject));
                }
            }
            return true;
        }

        sealed class Request : IConversionRequest
        {
            internal Request(ICoreObject coreObject)
            {
                CoreObject = coreObject;
            }

            public ICoreObject CoreObject { get; }

            public IConfigBase ConfigObject => CoreObject.GetConfigObject();
        }
    }
}
