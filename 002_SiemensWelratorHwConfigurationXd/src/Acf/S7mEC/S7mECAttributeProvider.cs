/*
 * Lean attribute provider that answers reads of PnDeviceId. It walks the racks of the station that
 * owns the object and returns 268 if any rack's subtype is flagged as PC, Rack and S7mEC together,
 * otherwise 514.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.LeanBL;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.S7mEC
{
    internal class S7mECAttributeProvider : LeanCallbackAttributeProvider<S7mECAttributeProvider>
    {
        private const int c_defaultPnDeviceId = 514;

        #region Constructor

        public S7mECAttributeProvider()
        {
            // bind attribute callbacks here
            AddGetAttributeCallback("PnDeviceId", GetPnDeviceId);
        }

        #endregion

        /// <summary>
        /// Always returns true, so every request gets a value. The accessCode and defaultValue
        /// arguments are never touched.
        /// </summary>
        private bool GetPnDeviceId(ILeanProviderContext context, ILeanConfigObject leanConfigObject, string attributeName, AttributeAccessCode accessCode, object defaultValue, out object value)
        {
            Siemens.Automation.ObjectFrame.ICoreObject station = NavigationUtilities.GetDevice(leanConfigObject.CoreObject);
            Subtype subtype = null;
            value = c_defaultPnDeviceId;
            // The rack collection is disposed after the loop, and the first matching rack ends the
            // search.
            using (var racks = NavigationUtilities.GetRacksOfStation(station))
            {
                foreach (Siemens.Automation.ObjectFrame.ICoreObject rack in racks)
                {
                    subtype = Subtype.Get(rack.GetConfigObject().CoreObject);
                    if (subtype.PC && subtype.Rack && subtype.S7mEC)
                    {
                        value = 268;
                        break;
                    }
                }
            }

            return true;
        }
    }
}
