// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface.Exception class OmsConnectionDataHandler:
// checks the results of OMS+ calls, reads a version value and releases OMS+ objects.
namespace Siemens.Automation.OnlineAccess.OnlineInterface.Exception
{
    public class OmsConnectionDataHandler
    {
        /// <summary>Throws where the OMS+ call failed.</summary>
        public void HandleOmsResult(Siemens.Automation.OMSPlus.Managed.Error omsResult)
        {
            HandleOmsResult(omsResult, null);
        }

        /// <summary>Throws where the OMS+ call failed, after the dispose action has released what the caller holds.</summary>
        public void HandleOmsResult(Siemens.Automation.OMSPlus.Managed.Error omsResult, System.Action omsDispose)
        {
            if (omsResult != null && omsResult.Failed)
            {
                omsDispose?.Invoke();
                throw new System.InvalidOperationException("OMS+ error " + omsResult.CodeNumber + ": " + omsResult.DebugInfo);
            }
        }

        /// <summary>
        /// The version the value holds: a version, a text such as "2.1", or bytes major, minor (further bytes build and revision);
        /// 0.0 where it holds none of these.
        /// </summary>
        public System.Version GetVersion(Siemens.Automation.OMSPlus.Managed.Value value)
        {
            System.Version version = null;
            string text = null;
            byte[] bytes = null;
            if (value != null && value.GetValue(ref version).Succeeded && version != null)
            {
                return version;
            }
            if (value != null && value.GetValue(ref text).Succeeded && System.Version.TryParse(text?.TrimStart('V', 'v'), out version))
            {
                return version;
            }
            if (value != null && value.GetValue(ref bytes).Succeeded && bytes != null && bytes.Length >= 2)
            {
                return bytes.Length >= 4 ? new System.Version(bytes[0], bytes[1], bytes[2], bytes[3]) : new System.Version(bytes[0], bytes[1]);
            }
            return new System.Version(0, 0);
        }

        /// <summary>Releases the objects of the list (none where it is null).</summary>
        public void DisposeOmsObjectsList(Siemens.Automation.OMSPlus.Managed.Object[] omsObjects)
        {
            if (omsObjects == null)
            {
                return;
            }
            foreach (var omsObject in omsObjects)
            {
                omsObject?.Dispose();
            }
        }
    }
}
