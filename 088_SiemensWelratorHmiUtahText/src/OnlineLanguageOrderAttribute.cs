/*
 * Exposes a language's DownloadOrder as a string attribute. Reading returns it as text, and
 * writing converts the value to an int. Both do nothing for prototype objects or for objects that
 * lack IHmiObjectState: a read then returns an empty string, and a write is skipped.
 */
#pragma warning disable 1591

using System;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    public class OnlineLanguageOrderAttribute : DeviceFontSettingAttribute
    {
        public OnlineLanguageOrderAttribute(Common.Base.IHmiObject iHmiOnlineLanguage)
            : base(iHmiOnlineLanguage, "DownloadOrder")
        {
        }

        public override object ReadAttribute()
        {
            Common.Base.IHmiObject hmiObject = this.referringObject as Common.Base.IHmiObject;

            if (hmiObject != null)
            {
                Common.Base.IHmiObjectState hmiObjectState = hmiObject as Common.Base.IHmiObjectState;

                if (hmiObjectState != null)
                {
                    if (hmiObjectState.Prototype)
                    {
                        return string.Empty;
                    }

                    // The order is read from the wrapped BaseHmiObject, which must be an
                    // IHmiOnlineLanguage. Convert.ToString turns an order of 3 into "3".
                    return Convert.ToString(((IHmiOnlineLanguage)hmiObject.BaseHmiObject).DownloadOrder);
                }
            }

            return string.Empty;
        }
        public override void WriteAttribute(object obj)
        {
            Common.Base.IHmiObject hmiObject = this.referringObject as Common.Base.IHmiObject;

            if (hmiObject != null)
            {
                Common.Base.IHmiObjectState hmiObjectState = hmiObject as Common.Base.IHmiObjectState;

                if (hmiObjectState != null)
                {
                    if (!hmiObjectState.Prototype)
                    {
                        try
                        {
                            // Input that Convert.ToInt32 cannot handle, such as "abc" or a value
                            // beyond the int range, throws a SystemException. That exception is
                            // logged and not rethrown, and the stored order stays unchanged.
                            int dl = Convert.ToInt32(obj);
                            ((IHmiOnlineLanguage)hmiObject.BaseHmiObject).DownloadOrder = dl;
                        }
                        catch (SystemException ex)
                        {
                            LanguageSnapinDebug.LogException(this, ex);
                        }
                    }
                }
            }
        }
    }
}
