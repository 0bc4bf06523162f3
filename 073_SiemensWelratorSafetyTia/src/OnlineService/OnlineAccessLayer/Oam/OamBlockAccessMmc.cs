/*
 * Accesses classic blocks through an IEpromS7BlocksDrive, whose Blocks collection both reads a
 * block's header and deletes the block. ReadHeader runs before every header access made by the
 * base class. It fetches only while the header or extended header is missing, or while the
 * extended checksum is zero, and it writes the result back into the shared m_OamObject. Most of
 * the remaining members throw InvalidOperationException, Dispose does nothing and GetEsVersion
 * returns null, so only header-based data and deletion are usable.
 */
using OMSp_core_managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions.FOL;
using Siemens.Welrator.Safety.Interface.Exceptions.OAM;
using Siemens.Welrator.Safety.Interface.FailsafeData;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.Resources;
using Siemens.Welrator.Safety.KnowHow.Enums;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam
{
    internal class OamBlockAccessMmc : OamBlockAccessBase
    {
        /// <summary>
        /// Supplied by the constructor and used only by DeleteSpecificObjectIfAvailable and
        /// ReadHeader; the empty Dispose never releases it.
        /// </summary>
        private IEpromS7BlocksDrive EpromS7BlocksDrive { get; }

        public OamBlockAccessMmc(IOamBlock oamBlock, IEpromS7BlocksDrive epromS7BlocksDrive)
            : base(oamBlock)
        {
            EpromS7BlocksDrive = epromS7BlocksDrive;
        }

        #region Properties

        public override bool TestMode
        {
            get
            {
                // Throws on every read, so callers must check the block kind before asking for
                // test mode.
                throw new InvalidOperationException("Not valid for classic CardReader.");
            }
        }

        public override bool IsDeactivationAllowed
        {
            get
            {
                throw new InvalidOperationException("Not valid for classic CardReader.");
            }
        }

        public override int FastestCtrl1Idb
        {
            get
            {
                throw new InvalidOperationException("Not valid for classic CardReader.");
            }
        }

        #endregion Properties

        #region Methods

        public override byte[] GetPassword()
        {
            throw new InvalidOperationException("Not valid for classic CardReader.");
        }

        /// <summary>
        /// Throws whatever lazyVersion is passed, including the default null.
        /// </summary>
        public override Lazy<byte[]> GetLazyPassword(Lazy<int> lazyVersion = null)
        {
            throw new InvalidOperationException("Not valid for classic CardReader.");
        }

        public override int Version
        {
            get
            {
                throw new InvalidOperationException("Not valid for classic CardReader.");
            }
        }

        public override Lazy<int> LazyVersion
        {
            get
            {
                throw new InvalidOperationException("Not valid for classic CardReader.");
            }
        }

        public override int QTestmode
        {
            get
            {
                throw new InvalidOperationException("Not valid for classic CardReader.");
            }
        }

        public override int Signature
        {
            get
            {
                throw new InvalidOperationException("Not valid for classic CardReader.");
            }
        }

        public override DateTime Timestamp
        {
            get
            {
                throw new InvalidOperationException("Not valid for classic CardReader.");
            }
        }

        public override IList<object> ReadOperands4DeactivateSafetyMode()
        {
            throw new InvalidOperationException("Not valid for classic CardReader.");
        }

        public override IList<object> ReadOperands4TestMode()
        {
            throw new InvalidOperationException("Not valid for classic CardReader.");
        }

        public override bool WriteValueInTestMode(int value)
        {
            throw new InvalidOperationException("Not valid for classic CardReader.");
        }

        public override IList<object> ReadOperands4ProgramValidation()
        {
            throw new InvalidOperationException("Not valid for classic CardReader.");
        }

        public override bool TryGetFailsafeModuleDataInfos(out IEnumerable<IFailsafeModuledataInfo> failsafeModuleDataInfos)
        {
            throw new InvalidOperationException("Not valid for classic CardReader.");
        }
        #endregion

        #region Commands

        /// <summary>
        /// Releases nothing: neither the wrapped block nor the drive is disposed here.
        /// </summary>
        public override void Dispose()
        {
        }

        public override Version GetEsVersion()
        {
            // Returns null rather than a version object, so callers must handle a null result.
            return null;
        }

        #endregion

        #region OBSOLETE

        public override uint MaximumCyclicTime
        {
            get
            {
                throw new InvalidOperationException("Not valid for classic CardReader.");
            }
        }

        public override uint MaxTimSfc
        {
            get
            {
                throw new InvalidOperationException("Not valid for classic CardReader.");
            }
        }

        public override uint FDiff
        {
            get
            {
                throw new InvalidOperationException("Not valid for classic CardReader.");
            }
        }

        #endregion OBSOLETE

        public override void DeleteSpecificObjectIfAvailable()
        {
            // Without a wrapped block there is nothing to delete, and the call returns without
            // error.
            if (m_OamObject != null)
            {
                // Deletes by the wrapped block's type, number and location, which must already be
                // set; no header read is needed.
                int result = EpromS7BlocksDrive.Blocks.Delete(m_OamObject.Type, m_OamObject.Number, m_OamObject.Location);
                // A result of 0 and the code 20766 are both accepted as success; any other code
                // raises FOnlineOamException carrying that code.
                if (result != 0 && result != 20766)
                {
                    throw new FOnlineOamException(result);
                }
            }
        }

        protected override void ReadHeader()
        {
            // Fetches when either header is missing or the extended checksum is 0. For example,
            // after a read that returns checksum 5, later accesses skip the read, while a block
            // whose checksum stays 0 is read again on every header access.
            if ((m_OamObject.Header == null) || (m_OamObject.ExtHeader == null) || (m_OamObject.ExtHeader != null && m_OamObject.ExtHeader.CheckSum == 0))
            {
                // Passes m_OamObject by reference, so the read can replace the wrapped object; the
                // base getters fetch m_OamObject only after this call and so see the new object.
                int result = EpromS7BlocksDrive.Blocks.Read(m_OamObject.Type, m_OamObject.Number, m_OamObject.Location, OamBlockReadFlags.HeaderOnlyOld, ref m_OamObject);
                if (result != 0)
                {
                    // A failed header read raises S7OamConnectionException, a different type than
                    // a failed delete raises.
                    throw new S7OamConnectionException(result);
                }
            }
        }
    }
}
