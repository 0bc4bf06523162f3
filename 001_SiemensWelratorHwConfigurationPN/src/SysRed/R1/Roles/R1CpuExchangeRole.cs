/*
 * Reports whether the object being exchanged and its replacement each support R1, by testing the
 * R1 flag of their PnioRedConfigSupported attribute.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.Roles
{
    public class R1CpuExchangeRole : IR1CpuExchangeRole
    {
        private readonly IConfigBase m_ObjectToBeExchanged;
        private readonly IConfigBase m_ObjectExchangeTo;

        public bool WasR1Supported => IsR1Supported(m_ObjectToBeExchanged);

        public bool WillR1BeSupported => IsR1Supported(m_ObjectExchangeTo);

        public R1CpuExchangeRole(IActionDataExchangeItem currentDataItem)
        {
            if (currentDataItem == null)
            {
                throw new ArgumentNullException(nameof(currentDataItem));
            }

            // Without a source, the target is the old object and the temporary object is the new
            // one; otherwise the source is old and the target is new.
            if (currentDataItem.Source == null)
            {
                m_ObjectToBeExchanged = currentDataItem.Target;
                m_ObjectExchangeTo = currentDataItem.TemporaryObject;
            }
            else
            {
                m_ObjectToBeExchanged = currentDataItem.Source;
                m_ObjectExchangeTo = currentDataItem.Target;
            }
        }

        private bool IsR1Supported(IConfigBase objectToCheck)
        {
            if (objectToCheck == null)
            {
                return false;
            }
            // A null object counts as unsupported. A missing attribute is read as 0, and the int
            // is treated as SupportedRedundancy flags, so R1 counts even when other bits are set
            // as well.
            return ((SupportedRedundancy)objectToCheck.AttributeAccess.GetAnyAttribute<int>("PnioRedConfigSupported", new AttributeAccessCode(), 0)).
                HasFlag(SupportedRedundancy.R1);
        }
    }
}
