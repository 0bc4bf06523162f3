/*
 * Collects context about an offline target for load operations and exposes it as read-only
 * properties, each computed from the target on first need. The FCpu and programmable device are
 * created through the failsafe object factory and kept in fields. The three Lazy flags run their
 * Determine methods once and then return the stored value. The fast-commissioning properties are
 * not cached and re-read the FCpu settings on each get. ResetCaches drops the stored device, FCpu
 * and flag values, so the next read computes them again from the current target.
 */
#region Usings

using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

#endregion

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    #region ILoadServiceOfflineTargetData implementation

    /// <summary>
    /// This class gathers all necessary context information (e.g. if the execution programm is current)
    /// for the LoadService and offers them through properties.
    /// Most of the properties are lazy.
    /// This class is meant for single use only, i.e. create it once at the beginning and use it for all subsequent operations.
    /// </summary>
    internal class LoadServiceOfflineTargetData : ILoadServiceOfflineTargetData
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly IConsistencyCheckService m_ConsistencyCheck;

        /// <summary>
        /// May be null; TryGetFCpu then reports no FCpu without calling the factory, and
        /// IsConsistentBeforeDownload yields true.
        /// </summary>
        private readonly ICoreObject m_OfflineTarget;

        /// <summary>
        /// Set only after a successful TryCreate; a failed lookup leaves it null, so each later
        /// HasFCpu or FCpu read calls the factory again.
        /// </summary>
        private IFCpu m_FCpu;
        private IProgrammableDevice m_ProgrammableDevice;

        /// <summary>
        /// Each Lazy is created with isThreadSafe false, i.e. LazyThreadSafetyMode.None, so a first
        /// Value read from concurrent threads is not synchronised.
        /// </summary>
        private Lazy<bool> m_LazyIsConsistentBeforeDownload;
        private Lazy<bool> m_LazyConsistentUploadEnabled;
        private Lazy<bool> m_LazyVariableCommunicationEnabled;

        public IProgrammableDevice ProgrammableDevice
        {
            get
            {
                // Created on first read and kept until ResetCaches, so later reads return the same
                // instance.
                return m_ProgrammableDevice ?? (m_ProgrammableDevice = m_FailsafeObjectFactory.Create<IProgrammableDevice>(m_OfflineTarget));
            }
        }

        public ITypeInformation CpuTypeInformation
        {
            get
            {
                return ProgrammableDevice.TypeInformation;
            }
        }

        public bool IsConsistentBeforeDownload
        {
            get
            {
                return m_LazyIsConsistentBeforeDownload.Value;
            }
        }

        public bool ConsistentUploadEnabled
        {
            get
            {
                return m_LazyConsistentUploadEnabled.Value;
            }
        }

        public bool VariableCommunicationEnabled
        {
            get
            {
                return m_LazyVariableCommunicationEnabled.Value;
            }
        }

        public bool IsFastCommissioningActive
        {
            get
            {
                // The short-circuit order matters: FCpu throws when there is no FCpu, and
                // FProgramSettings is read only after HasFProgramSettings is true.
                return HasFCpu
                        && FCpu.HasFProgramSettings
                        && FCpu.FProgramSettings.FastCommissioningEnabled;
            }
        }

        public bool IsConsistentFastCommissioningActive
        {
            get
            {
                return HasFCpu
                        && FCpu.HasFProgramSettings
                        && FCpu.FProgramSettings.FastCommissioningCompileKind == FastCommissioningCompileKind.Consistent;
            }
        }

        public bool IsInconsistentFastCommissioningActive
        {
            get
            {
                return HasFCpu
                        && FCpu.HasFProgramSettings
                        && FCpu.FProgramSettings.FastCommissioningCompileKind == FastCommissioningCompileKind.Inconsistent;
            }
        }

        public bool CanFcpuHandleConsistentFastCommissioningDownload
        {
            get
            {
                // False when there is no FCpu; otherwise asks the FCpu's program settings whether
                // the compile-kind feature is supported.
                return HasFCpu && FCpu.FProgramSettings.FeatureIsSupported(SafetyFeature.FastCommissioningCompileKind);
            }
        }

        public bool HasFCpu
        {
            get
            {
                // Calls TryGetFCpu; when no FCpu was found earlier, this goes back to the factory
                // on every read.
                IFCpu fCpu;
                return TryGetFCpu(out fCpu);
            }
        }

        public IFCpu FCpu
        {
            get
            {
                IFCpu fCpu;
                // Throws rather than returning null, so callers check HasFCpu first, as every
                // other property here does.
                if (!TryGetFCpu(out fCpu))
                {
                    throw new InvalidOperationException("Could not get the FCpu.");
                }

                return fCpu;
            }
        }

        internal LoadServiceOfflineTargetData(IFailsafeObjectFactory failsafeObjectFactory,
                                              ICoreObject offlineTarget,
                                              IConsistencyCheckService consistencyCheck)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_OfflineTarget = offlineTarget;
            m_ConsistencyCheck = consistencyCheck;

            m_LazyIsConsistentBeforeDownload = new Lazy<bool>(DetermineIsConsistentBeforeDownload, false);
            m_LazyConsistentUploadEnabled = new Lazy<bool>(DetermineConsistentUploadEnabled, false);
            m_LazyVariableCommunicationEnabled = new Lazy<bool>(DetermineVariableCommunicationEnabled, false);
        }

        public void ResetCaches()
        {
            m_FCpu = null;
            m_ProgrammableDevice = null;

            // New Lazy instances are needed because a Lazy cannot be reset once its Value has been
            // computed.
            m_LazyIsConsistentBeforeDownload = new Lazy<bool>(DetermineIsConsistentBeforeDownload, false);
            m_LazyConsistentUploadEnabled = new Lazy<bool>(DetermineConsistentUploadEnabled, false);
            m_LazyVariableCommunicationEnabled = new Lazy<bool>(DetermineVariableCommunicationEnabled, false);
        }

        /// <summary>
        /// Tries to get the FCpu represented by the offline target.
        /// An offline target may not be an FCpu (e.g. a safety DB).
        /// </summary>
        private bool TryGetFCpu(out IFCpu fCpu)
        {
            if (m_FCpu != null)
            {
                fCpu = m_FCpu;
                return true;
            }

            if (m_OfflineTarget == null)
            {
                fCpu = null;
                return false;
            }

            if (m_FailsafeObjectFactory.TryCreate(m_OfflineTarget, out fCpu))
            {
                m_FCpu = fCpu;
                return true;
            }

            return false;
        }

        private bool DetermineIsConsistentBeforeDownload()
        {
            // A target without an FCpu, such as a safety DB, counts as consistent; only an FCpu
            // goes through the consistency check service.
            return !HasFCpu || m_ConsistencyCheck.IsConsistentBeforeDownload(FCpu);
        }

        private bool DetermineConsistentUploadEnabled()
        {
            // False when there is no FCpu; FCpu is read only after HasFCpu is true, so its getter
            // cannot throw here.
            return HasFCpu && FCpu.FProgramSettings.ConsistentUploadEnabled;
        }

        private bool DetermineVariableCommunicationEnabled()
        {
            return HasFCpu && FCpu.FProgramSettings.VariableCommunicationEnabled;
        }
    }

    #endregion
}
