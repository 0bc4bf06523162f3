using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus
{
    /// <summary>
    /// The data mapper over an object of the AS object model (an OMS+ object), which the transformators read and write
    /// the object through.
    /// </summary>
    public class SPLOMSPlusObject : IAsDataMapper
    {
        private SPLOMSPlusObject(Object asObject)
        {
            AsObject = asObject;
        }

        public Object AsObject { get; }

        /// <summary>
        /// Creates the mapper over the object. Where it takes the object over, the caller's reference is cleared, so
        /// the object is used (and disposed) through the mapper alone; else the caller keeps it.
        /// </summary>
        public static IAsDataMapper Create(ref Object asObject, bool takeOver)
        {
            var mapper = new SPLOMSPlusObject(asObject);
            if (takeOver)
            {
                asObject = null;
            }
            return mapper;
        }

        /// <summary>
        /// Creates the mapper over the object of the device (under the proxy root) that stands for the ES object, found
        /// by the ES object's rid. Where the device has no such object the result tells why, and the mapper stands
        /// over none.
        /// </summary>
        public static Error Create(IRidService ridService, ProxyRoot proxyRoot, ICoreObject esObject, out IAsDataMapper asDataMapper, bool takeOver)
        {
            Object asObject = null;
            Error error = proxyRoot.GetObjectFromID((uint)ridService.GetBlockRid(esObject), ref asObject);
            asDataMapper = Create(ref asObject, takeOver);
            return error;
        }
    }
}
