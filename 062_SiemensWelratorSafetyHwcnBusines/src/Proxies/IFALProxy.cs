namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies
{
    using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;

    using System;

    /// <summary>
    /// Interface used to access FAL functionalities.
    /// </summary>
    internal interface IFALProxy : INoDilProxyBase, IDisposable
    {
        /// <summary>
        /// Identifies the module by FAL.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns> True if the operation was successful; False otherwise.</returns>
        bool IdentifyModuleByFAL(IFailsafeNoDilModuleInternal module);

        /// <summary>
        /// Verifies the module identification by fal.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="updateForChangedModuleCount">The update for changed module count.</param>
        /// <returns>True if the operation was successful; False otherwise.</returns>
        bool VerifyModuleIdentificationByFAL(IFailsafeNoDilModuleInternal module, bool updateForChangedModuleCount = false);

        /// <summary>
        /// Confirms the address assignment by fal.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns>True if the operation was successful; False otherwise.</returns>
        bool ConfirmAddressAssignmentByFAL(IFailsafeNoDilModule module);

        /// <summary>
        /// Verifies the address assignment confirmation by fal.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns>True if the operation was successful; False otherwise.</returns>
        bool VerifyAddressAssignmentConfirmationByFAL(IFailsafeNoDilModuleInternal module);

        /// <summary>
        /// Starts the timer on fal.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns> True if the operation was successful; False otherwise.</returns>
        bool StartTimerOnFAL(IFailsafeNoDilModuleInternal module);

        /// <summary>
        /// Cancels the address assigment by fal.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="update">if set to <c>true</c> [update]. Update ServiceState with F-Telegram.</param>
        /// <returns> True if the operation was successful; False otherwise.</returns>
        bool CancelAddressAssigmentByFAL(IFailsafeNoDilModuleInternal module, bool update = true);

        /// <summary>
        /// Sets the new number of f modules.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="numberOfFModules">The number of f modules.</param>
        void SetNewNumberOfFModules(IFailsafeNoDilModule module, byte numberOfFModules);

        /// <summary>
        /// Cancels all operations.
        /// </summary>
        void CancelAllOperations();

        /// <summary>
        /// Updates the module state.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="moduleValidator">A predicate used to validate modules while iterating through logical addresses.
        /// If the module is valid the FAL proxy updates it's ServiceState with the received Telegram.</param>
        void UpdateState(ref IFailsafeNoDilModuleInternal module, Predicate<IFailsafeNoDilModuleInternal> moduleValidator = null);
    }
}
