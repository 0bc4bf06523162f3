/*
 * Wraps one interface submodule and the IO controller reached from it, giving the UI attribute
 * reads and writes, two bandwidth figures and two input validations. Most getters read an
 * attribute through AttributeAccess with an AttributeAccessCode, and some treat a successful read
 * alone as support. Setters probe the attribute first and write only when that read succeeds. The
 * bandwidth methods take raw values from sync-domain or bandwidth-container ACFs and divide them
 * by one million. Dispose clears the submodule reference, so these calls belong before disposal.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls.Framework;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.OnlineUtilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressTailor;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.External;
using Siemens.Welrator.Hwcn.IntItf;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;

/// <summary>
/// Central BL Intf for PNIFIO BL Logic to the UI logic .
/// </summary>
public class PnIOIFCentralBLWrapper : IDisposable
{
    /// <summary>
    /// Every raw bandwidth value is divided by this, so 250000 becomes 0.25f.
    /// </summary>
    private const float m_MicroSecondsDivisor = 1000000f;

    private IConfigBase m_InterfaceSubmodule;

    /// <summary>
    /// Resolved once in the constructor and kept after Dispose; it may be null, which
    /// IsControllerSyncMaster checks.
    /// </summary>
    private readonly IConfigBase m_IOController;

    private bool m_IsDisposed;

    /// <summary>
    /// Result of SecondLevelValidationDeviceExchange, where Empty means no validation error.
    /// </summary>
    internal enum DeviceExchange : byte
    {
        Empty,
        ValidationErrorDeviceExchange
    }

    /// <summary>
    /// Result of SecondLevelValidationPnAllowOverwriteNoIActive, where Empty means no validation
    /// error.
    /// </summary>
    internal enum PnAllowOverwrite : byte
    {
        Empty,
        ValidationErrorPnAllowOverwrite
    }

    public PnIOIFCentralBLWrapper(IConfigBase interfaceSubmodule)
    {
        if (interfaceSubmodule == null)
        {
            throw new ArgumentNullException("interfaceSubmodule");
        }
        m_InterfaceSubmodule = interfaceSubmodule;
        // The controller is looked up only here, so later changes to the topology are not picked
        // up by this instance.
        m_IOController = NavigationUtilities.GetIOControllerIOSystemCarrier(interfaceSubmodule);
    }

    public bool IsControllerSyncMaster()
    {
        if (m_IOController == null)
        {
            return false;
        }
        // True only when the controller's PnIrtSyncRole byte is exactly 1; any other value gives
        // false.
        return m_IOController.AttributeAccess.GetAnyAttribute<byte>("PnIrtSyncRole") == 1;
    }

    public bool IsDecentralPDEV()
    {
        return AttributeUtilities.IsDecentralPDEV(m_InterfaceSubmodule);
    }

    public bool IsSendClockAlignmentSupported()
    {
        AttributeAccessCode readResult = new AttributeAccessCode();
        // The value read is discarded, so the result reflects only whether the attribute could be
        // read.
        m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIrtSendClockSynchronizationMode", readResult);
        return readResult.IsOkay;
    }

    public bool IsPartOfSyncDomainWithSynchronizedParticipants()
    {
        IConfigBase syncDomainOfInterface = NavigationUtilities.GetSyncDomainOfInterface(m_InterfaceSubmodule);
        if (syncDomainOfInterface == null)
        {
            return false;
        }
        ICoreObjectCollection linkedObjects = syncDomainOfInterface.CoreObject.GetLinkedObjects(DomainData.InterfaceSubmodules);
        // The master system linked to this interface is passed to GetIODevice for every
        // sync-domain member.
        ICoreObject linkedObject = m_InterfaceSubmodule.CoreObject.GetLinkedObject(DeviceItemBaseData.MasterToMastersystem);
        if (linkedObjects != null)
        {
            // Returns on the first member whose IO device or IO controller has a nonzero adjusted
            // sync role; a missing domain, a null collection or an all-zero scan gives false.
            foreach (ICoreObject item in linkedObjects)
            {
                ICoreObject iODevice = NavigationUtilities.GetIODevice(item, linkedObject);
                if (iODevice != null && PnAttributeUtility.GetAdjustedSyncRole(iODevice) != 0)
                {
                    return true;
                }
                ICoreObject iOController = NavigationUtilities.GetIOController(item);
                if (iOController != null && PnAttributeUtility.GetAdjustedSyncRole(iOController) != 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool IsPnAllowOverwriteNoIActiveAttributeFound()
    {
        AttributeAccessCode readResult = new AttributeAccessCode();
        m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnAllowOverwriteNoIActive", readResult);
        return readResult.IsOkay;
    }

    public bool IsPnAllowOverwriteNoISupported()
    {
        AttributeAccessCode readResult = new AttributeAccessCode();
        // Unlike the read-status check above, this returns the attribute value itself, and
        // readResult is never inspected.
        return m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnAllowOverwriteNoISupported", readResult);
    }
    public bool IsDeviceExchangeWithoutMmcSupported()
    {
        AttributeAccessCode readResult = new();
        bool exchangeWoMmcSupportedGlobal = m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnExchangeWithoutMmcSupported", readResult);
        // Only a readable global flag set to false rejects the exchange; if the flag cannot be
        // read, the per-interface check below decides, so a missing flag plus a readable
        // PnIoExchangeWithoutMMC gives true.
        if (readResult.IsOkay && !exchangeWoMmcSupportedGlobal)
        {
            return false;
        }
        // Clears the first read's status so that IsOkay below reflects only the second read.
        readResult.Reset();
        m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIoExchangeWithoutMMC", readResult);
        if (!readResult.IsOkay)
        {
            return false;
        }
        return true;
    }

    public float GetCalcBandwidthForCyclicioData()
    {
        float cyclicBandwidth = 0f;
        if (SdbUtility.IsSynchronized(m_InterfaceSubmodule, AttributeValues.PnInterfaceType.X500))
        {
            IConfigBase syncDomainOfInterface = NavigationUtilities.GetSyncDomainOfInterface(m_InterfaceSubmodule);
            if (syncDomainOfInterface != null && syncDomainOfInterface.ConfigObject.AcfManager.GetAcfByName("AcfSyncDomain") is IAcfSyncDomain acfSyncDomain)
            {
                // The calculated cyclic bandwidth is read only after this sequence has run;
                // without a domain or ACF the result stays 0.
                acfSyncDomain.ExecuteCytatoAndSlcSequence(string.Empty);
                cyclicBandwidth = Convert.ToSingle(acfSyncDomain.CalculatedBandwidthForCyclic) / m_MicroSecondsDivisor;
            }
        }
        else if (m_InterfaceSubmodule.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IBandwidthContainer)) is IBandwidthContainer bandwidthContainer)
        {
            // RT and IRT are summed before conversion, so 300000 plus 200000 gives 0.5f.
            cyclicBandwidth = Convert.ToSingle(bandwidthContainer.RTBandwidth + bandwidthContainer.IRTBandwidth) / m_MicroSecondsDivisor;
        }
        return cyclicBandwidth;
    }

    public float GetMaxBandwidthForCyclicIoData()
    {
        // Stays 0 when there is no sync domain or ACF, and the Math.Min below then keeps it at 0.
        float a = 0f;
        IConfigBase syncDomainOfInterface = NavigationUtilities.GetSyncDomainOfInterface(m_InterfaceSubmodule);
        if (syncDomainOfInterface != null && syncDomainOfInterface.ConfigObject.AcfManager.GetAcfByName("AcfSyncDomain") is IAcfSyncDomain acfSyncDomain)
        {
            a = Convert.ToSingle(acfSyncDomain.MaxBandwidthForCyclic) / m_MicroSecondsDivisor;
        }
        // With an adjusted sync role of 0, the domain maximum is capped by the send-clock-based
        // limit: a domain value of 0.5 and a limit of 0.25 give 0.25.
        if (PnAttributeUtility.GetAdjustedSyncRole(m_InterfaceSubmodule) == 0)
        {
            float maxIoCyclicBandwidth = Utility.GetMaxIoCyclicBandwidth(AttributeUtilities.GetTransientPnSendClockFactor(m_InterfaceSubmodule), syncDomainOfInterface);
            maxIoCyclicBandwidth /= m_MicroSecondsDivisor;
            a = Math.Min(a, maxIoCyclicBandwidth);
        }
        return a;
    }

    #region IDisposable Members

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The flag makes repeated calls no-ops; only the submodule reference is released.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (m_IsDisposed)
        {
            return;
        }
        if(disposing)
        {
            m_InterfaceSubmodule = null;
        }
        m_IsDisposed = true;
    }

    #endregion

    public bool GetDeviceExchange()
    {
        AttributeAccessCode readResult = new AttributeAccessCode();
        uint anyAttribute = m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIoExchangeWithoutMMC", readResult);
        // True needs both a successful read and a nonzero value, so a missing attribute reads as
        // false.
        return readResult.IsOkay && anyAttribute != 0;
    }

    public void SetDeviceExchange(uint value)
    {
        AttributeAccessCode readResult = new AttributeAccessCode();
        // The probe read makes the write below happen only when the attribute exists; otherwise
        // the call silently does nothing.
        m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIoExchangeWithoutMMC", readResult);
        if (!readResult.IsOkay)
        {
            return;
        }
        m_InterfaceSubmodule.AttributeAccess.SetAnyAttribute("PnIoExchangeWithoutMMC", value);
    }

    internal DeviceExchange SecondLevelValidationDeviceExchange(bool inputValue)
    {
        // Rejects only a false input while address tailoring is enabled on the controller
        // interface start object; true always passes.
        if (AddressTailorUtility.IsAddressTailoringEnabledIoControllerInterfaceStartObject(m_InterfaceSubmodule) && inputValue == false)
        {
            return DeviceExchange.ValidationErrorDeviceExchange;
        }
        return DeviceExchange.Empty;
    }

    public bool GetPnAllowOverwriteNoIActive()
    {
        AttributeAccessCode readResult = new AttributeAccessCode();
        // Returns the read value without checking readResult.
        return m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnAllowOverwriteNoIActive", readResult);
    }

    public void SetPnAllowOverwriteNoIActive(bool value)
    {
        AttributeAccessCode readResult = new AttributeAccessCode();
        // Same guard as SetDeviceExchange: the write is skipped when the attribute cannot be read.
        m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnAllowOverwriteNoIActive", readResult);
        if (readResult.IsOkay)
        {
            m_InterfaceSubmodule.AttributeAccess.SetAnyAttribute("PnAllowOverwriteNoIActive", value);
        }
    }

    internal PnAllowOverwrite SecondLevelValidationPnAllowOverwriteNoIActive(bool inputValue)
    {
        // Same rule as SecondLevelValidationDeviceExchange, reported with this enum's error value.
        if (AddressTailorUtility.IsAddressTailoringEnabledIoControllerInterfaceStartObject(m_InterfaceSubmodule) && inputValue == false)
        {
            return PnAllowOverwrite.ValidationErrorPnAllowOverwrite;
        }
        return PnAllowOverwrite.Empty;
    }
}
