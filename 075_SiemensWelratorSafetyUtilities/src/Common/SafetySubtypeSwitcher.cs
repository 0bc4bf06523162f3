namespace Siemens.Welrator.Safety.Utilities.Common
{
    using System;
    using Automation.CommonServices;
    using Automation.DomainModel;
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Extensions;
    using BusinessLogic;
    using PlcLanguages.BlockLogic;
    using Safety.Interface;
    using Safety.Interface.FOM;
    using Safety.Interface.FOM.Internal;
    using Safety.Interface.FOM.Supplements;
    using Safety.Interface.Utilities;
    using Safety.Tia.FOM.CoreObjects;

    /// <summary>
    /// The class <see cref="SafetySubtypeSwitcher"/> adds and removes the safety subtype.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This class is able to execute the toggle safety command afterwards.
    /// In this case a dispose will restore the previous state.
    /// </para>
    /// <para>
    /// The safety subtype switcher is also able to change the safety subtype of the specified block
    /// until the switcher is disposed.
    /// </para>
    /// </remarks>
    public sealed class SafetySubtypeSwitcher : ISafetySubtypeSwitcher
    {
        /// <summary>The safety sub type appended to subtype of core object.</summary>
        public const string SafetySubtype = ".Safety";

        /// <summary>
        /// The failsafe core object factory.
        /// </summary>
        private readonly IFailsafeCoreObjectFactory m_FailsafeCoreObjectFactory;

        /// <summary>
        /// The failsafe object factory.
        /// </summary>
        private readonly ISupplementCachingFailsafeObjectFactory m_FailsafeObjectFactory;

        /// <summary>
        /// <see langword="true"/> if we want to toggle the safety subtype when calling dispose.
        /// </summary>
        private bool m_ToggleAfterDispose;

        private readonly ICoreObject m_CoreObject;

        private readonly IIECPLCreateHook m_IecplCreateHook;

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetySubtypeSwitcher"/> class.
        /// </summary>
        /// <param name="failsafeCoreObjectFactory">The failsafe core object factory.</param>
        /// <param name="failsafeObjectFactory">The failsafe object factory.</param>
        /// <param name="safetySubtypeStart">
        /// If <see langword="true" /> the switcher will ensure that the safety subtype of the block will exist until disposing the switcher.
        /// </param>
        /// <param name="block">The block.</param>
        /// <param name="iecplCreateHook">The iecpl create hook.</param>
        public SafetySubtypeSwitcher(
            IFailsafeCoreObjectFactory failsafeCoreObjectFactory,
            ISupplementCachingFailsafeObjectFactory failsafeObjectFactory,
            bool safetySubtypeStart,
            IOfflineBlockBase block,
            IIECPLCreateHook iecplCreateHook)
        {
            if (failsafeCoreObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeCoreObjectFactory");
            }

            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }

            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            if (iecplCreateHook == null)
            {
                throw new ArgumentNullException("iecplCreateHook");
            }

            m_FailsafeCoreObjectFactory = failsafeCoreObjectFactory;
            m_FailsafeObjectFactory = failsafeObjectFactory;

            m_CoreObject = block.ExtractEncapsulatedCoreObject();
            m_IecplCreateHook = iecplCreateHook;
            m_ToggleAfterDispose = false;

            // This may toggle right away. Dispose then reverses the toggle so the block returns to
            // its starting state.
            ToggleIfNecessary(safetySubtypeStart);
        }

        /// <summary>
        /// Toggles the safety subtype.
        /// </summary>
        /// <returns>The command result.</returns>
        public CommandResult ToggleSafetySubtype()
        {
            if (!m_CoreObject.IsSafetySubtype())
            {
                // Appends the ".Safety" suffix to the subtype. For example, "FB" becomes
                // "FB.Safety". Replace removes it again in the other branch.
                m_CoreObject.GetCoreAttributes(true).Subtype += SafetySubtype;

                SetIsFailsafe(true);

                if (IecplUtilities.IsPlusPLC(m_CoreObject))
                {
                    // The cache is cleared before the create hook runs, so the hook does not see a
                    // cached object from before the change.
                    ClearFomObjectCache(m_CoreObject.Id);
                    m_IecplCreateHook.OnCreate((IIECPLObject)IecplUtilities.GetBusinessLogicBlock(m_CoreObject), HookingContext.None);
                }
            }
            else
            {
                // Every occurrence of ".Safety" in the subtype is removed, not only the suffix.
                m_CoreObject.GetCoreAttributes(true).Subtype = m_CoreObject.GetCoreAttributes(true).Subtype.Replace(SafetySubtype, string.Empty);

                SetIsFailsafe(false);

                if (IecplUtilities.IsPlusPLC(m_CoreObject) && m_CoreObject.HasBlockInfo())
                {
                    m_CoreObject.GetBlockInfo().Delete();
                }
            }

            // Cleared again after either branch, so later lookups build the object from the
            // changed subtype.
            ClearFomObjectCache(m_CoreObject.Id);

            return new CommandResult(CommandReturnCodes.Success);
        }

        private void SetIsFailsafe(bool isFailsafe)
        {
            var s7TagTableSet = m_CoreObject.GetAttributeSet<IFailSafe>();
            if (s7TagTableSet != null)
            {
                s7TagTableSet.IsFailSafe = isFailsafe;
            }
        }

        private void ClearFomObjectCache(ObjectId id)
        {
            var fomCacheService = m_FailsafeCoreObjectFactory.GetServiceContainer().Resolve<IFomCoreObjectsBlFactory>().FomTechnicalCoreObjectHandler;
            fomCacheService.Remove(id);
        }

        private void ToggleIfNecessary(bool safetySubtypeStartEndState)
        {
            // TryCreate succeeding is taken as the block currently being safety. A toggle happens
            // only when that differs from the requested state.
            if (m_FailsafeObjectFactory.TryCreate<IFBlock>(m_CoreObject, out _) != safetySubtypeStartEndState)
            {
                // Set before the toggle, so Dispose reverses it even when ToggleSafetySubtype
                // throws partway through.
                m_ToggleAfterDispose = true;
                ToggleSafetySubtype();
            }
        }

        /// <summary>
        /// Cleanups this instance.
        /// </summary>
        public void Dispose()
        {
            if (m_ToggleAfterDispose)
            {
                ToggleSafetySubtype();
            }

            GC.SuppressFinalize(this);
        }
    }
}
