/*
 * Holds the values of the failsafe control object on the device and moves them between the online
 * access proxy and local fields. The Set methods and the program-info setter store values locally.
 * WriteToOnlineTree then pushes the IFR hash, overall signature, FCC config, the stored
 * simulation-communication value and the program info to the proxy, in that order. The program
 * info is loaded lazily on first read and kept afterwards. FCCconfig, OverallSignature and the
 * simulation-value getter read straight from the proxy, not from the fields that the Set methods
 * fill.
 */
using System;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions.OMS;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Blocks
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal class FailsafeControl : FOnlineObject, IFailsafeControl
    {
        private IFailsafeProgramInfo m_FailsafeProgramInfo;
        private uint m_OverallSignature;
        private uint m_FCCconfig;
        private ushort m_CanSimulatePlcSimValue;
        private byte[] m_FailsafeControlFailsafeIfrHash;

        private IBlockFactory BlockFactory { get; }

        public byte[] FailsafeControlFailsafeIfrHash => m_FailsafeControlFailsafeIfrHash;

        public IFailsafeProgramInfo FailsafeProgramInfo
        {
            get
            {
                // Lazy load: a factory-made program info is stored first, so it stays the result
                // whenever the version check fails or a device error is caught. For example, an ES
                // major version of 13 keeps it, and 14 replaces it with the proxy's program info.
                // Once the field is non-null, the device is not asked again.
                if (m_FailsafeProgramInfo == null)
                {
                    m_FailsafeProgramInfo = BlockFactory.CreateFailsafeProgramInfo();

                    try
                    {
                        var major = Convert.ToByte(OnlineAccessProxy.GetEsVersion().Major);

                        // not supported for FSystem V12 -> leave the value empty
                        if (major > 13)
                        {
                            m_FailsafeProgramInfo = OnlineAccessProxy.FailsafeProgramInfo;
                        }
                    }
                    catch (FOnlineOmsException)
                    {
                        // no AS connection closed
                    }
                }
                return m_FailsafeProgramInfo;
            }
            set { m_FailsafeProgramInfo = value; }
        }

        public uint FCCconfig => OnlineAccessProxy.FCCconfig;

        /// <summary>
        /// The getter reads the current value from the device, while the setter only stores a value
        /// for SetCanSimulatePlcSimCommunication to write later. The cast requires the proxy to
        /// also implement IFOmsOnlineAccessProxy.
        /// </summary>
        public ushort CanSimulatePlcSimCommunicationValue
        {
            get => ((IFOmsOnlineAccessProxy) OnlineAccessProxy).CanSimulatePlcSimCommunication;
            set => m_CanSimulatePlcSimValue = value;
        }

        public uint OverallSignature => OnlineAccessProxy.OverallSignature;

        public static uint ObjectRid => 2314797056;

        public FailsafeControl(IFOnlineAccessProxy accessProxy, IBlockFactory blockFactory) : base(accessProxy)
        {
            if (blockFactory == null) throw new ArgumentNullException(nameof(blockFactory));
            BlockFactory = blockFactory;
        }

        public override int GetHashCode()
        {
            // A program info that has never been set or read contributes zero.
            return ObjectRid.GetHashCode() ^ m_OverallSignature.GetHashCode() ^ m_FCCconfig.GetHashCode() ^
                   (m_FailsafeProgramInfo?.GetHashCode() ?? 0) ^ m_CanSimulatePlcSimValue.GetHashCode();
        }

        /// <summary>
        /// obj is typed as object, so == compares references and only this same instance counts as
        /// equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj == this;
        }

        public void WriteToOnlineTree()
        {
            WriteFailsafeControlPropertiesToOnlineTree();
            WriteFailsafeProgramInfoPropertiesToOnlineTree();
        }

        public void SetOverallSignature(uint overallSignature)
        {
            m_OverallSignature = overallSignature;
        }

        public void SetFCCconfig(uint fccConfig)
        {
            m_FCCconfig = fccConfig;
        }

        public void SetFailsafeControlFailsafeIfrHash(byte[] hashCode)
        {
            m_FailsafeControlFailsafeIfrHash = hashCode;
        }

        /// <summary>
        /// Reading FailsafeProgramInfo here triggers the lazy device load if no info has been set
        /// or read yet, so a write can first cause a read.
        /// </summary>
        private void WriteFailsafeProgramInfoPropertiesToOnlineTree()
        {
            OnlineAccessProxy.SetFailsafeProgramInfo(FailsafeProgramInfo, FailsafeProgramInfo.ConsistentUploadEnabled);
        }

        private void WriteFailsafeControlPropertiesToOnlineTree()
        {
            OnlineAccessProxy.SetFailsafeControlFailsafeIfrHash(m_FailsafeControlFailsafeIfrHash);
            OnlineAccessProxy.OverallSignature = m_OverallSignature;
            OnlineAccessProxy.FCCconfig = m_FCCconfig;

            SetCanSimulatePlcSimCommunication();
        }

        private void SetCanSimulatePlcSimCommunication()
        {
            // Zero means there is nothing to write. A failed write sets the stored value back to
            // zero, so later writes skip it. The two listed error codes are swallowed, and any
            // other access error is rethrown after that reset.
            if (m_CanSimulatePlcSimValue != 0)
            {
                try
                {
                    ((IFOmsOnlineAccessProxy) OnlineAccessProxy).CanSimulatePlcSimCommunication = m_CanSimulatePlcSimValue;
                }
                catch (FOnlineOmsAccessException e)
                {
                    m_CanSimulatePlcSimValue = 0;

                    if (((ErrorCode) e.OmsResult == ErrorCode.InvalidNumberOfELements) || 
                        ((ErrorCode) e.OmsResult == ErrorCode.UnsupportedCommandOrChunk))
                    {
                        return;
                    }

                    throw;
                }
            }
        }
    }
}
