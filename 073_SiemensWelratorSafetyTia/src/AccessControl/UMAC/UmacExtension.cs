/*
 * Splits the add-on facing UMAC surface into small interfaces. They cover a protection flag,
 * authorization queries about the current user and safety right, a protection-state changed event,
 * F-password removal, a missing-right message box, and per-PLC support and mode queries.
 * Authorization and eventing both inherit the protection flag and the PLC queries, so one
 * implementation can serve several roles.
 */
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer;
using UserStoreConfiguration = Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration;
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Telemetry;

namespace Siemens.Welrator.Safety.Tia.AccessControl.UMAC
{
    /// <summary>
    /// Includes all public Interfaces which should be provided for add-on development.
    /// Entry point for add-on development.
    /// </summary>
    public interface ISafetyUmac
    {
        bool IsProjectProtected { get; }
    }

    public interface ISafetyUmacAuthorization : ISafetyUmac, ISafetyUmacPLC
    {
        string UmacEngineeringRightName { get; }
        IUmacIdentity GetUser();
        bool HasUserSafetyRight();
    }

    public interface ISafetyUmacEventing : ISafetyUmac, ISafetyUmacPLC
    {
        event EventHandler<UmacProtectionStateChangedEventArgs> UmacProtectionStateChanged;
    }

    public interface ISafetyUmacAction
    {
        /// <summary>
        /// Remove Fpassword of given Cpu.
        /// </summary>
        void RemoveFPassword(IFCpu cpu);
    }

    public interface ISafetyUmacFeedback
    {
        void ShowSafetyFunctionRightMissingMessageBox();
    }

    public interface ISafetyUmacPLC
    {
        bool IsUmacAtPlcSupported(IUnspecificCpu cpu);

        /// <summary>
        /// UserStoreConfiguration here is the using alias for the PkiContainer type, so the return
        /// value is that type's nested UmacMode.
        /// </summary>
        UserStoreConfiguration.UmacMode GetUmacMode(IUnspecificCpu cpu);
    }

    public interface IUmacIdentity
    {
        string Username { get; }
    }
}
