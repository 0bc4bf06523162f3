/*
 * Adapts a wrapped IOamBlock to the FOnlineAccessProxy contract for classic blocks. Header-based
 * values (code timestamp, producer, family, name, checksum, protection flag and the derived
 * FBlockIdentity) go through the private Header and ExtHeader properties. Each of those calls the
 * abstract ReadHeader first, so a subclass decides when the block's headers are actually fetched.
 * Number, type and language come straight from the wrapped block without a header read. Many other
 * members throw InvalidOperationException on any access, so callers must not use them with these
 * blocks.
 */
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Utilities;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam
{
    internal abstract class OamBlockAccessBase : FOnlineAccessProxy
    {
        /// <summary>
        /// The wrapped block, set once by the constructor and refreshed by a subclass's ReadHeader;
        /// BlockNumber, BlockType and Language dereference it directly, so they assume it is
        /// non-null, while FProtectedFlag and IsSpecificObjectExisting check for null first.
        /// </summary>
        protected IOamBlock m_OamObject;

        #region Properties

        public override DateTime CodeModifiedTime
        {
            get
            {
                // Reading Header here and again for Timestamp1 runs ReadHeader twice; with no
                // header the result is default(DateTime), i.e. DateTime.MinValue, rather than an
                // exception.
                return Header != null ? IecplTimestampUtilities.MMSToDateTime(Header.Timestamp1, false) : new DateTime();
            }
        }

        public override string Producer
        {
            get
            {
                // Each ExtHeader access re-runs ReadHeader, so a missing extended header yields an
                // empty string instead of a null.
                return ExtHeader != null ? ExtHeader.Producer : string.Empty;
            }
        }

        public override string Family
        {
            get
            {
                return ExtHeader != null ? ExtHeader.Family : string.Empty;
            }
        }

        public override string Name
        {
            get
            {
                return ExtHeader != null ? ExtHeader.Name : string.Empty;
            }

            set
            {
                // The name is read-only through this proxy; it comes only from the extended
                // header.
                throw new NotSupportedException("set name is not supported");
            }
        }

        public override uint CheckSum
        {
            get
            {
                // Returns 0 when there is no extended header, so a zero checksum cannot be told
                // apart from a missing header.
                return ExtHeader != null ? (uint)ExtHeader.CheckSum : 0;
            }

            set
            {
                throw new InvalidOperationException("Failsafe doesn't have write access to the checksum of classic blocks.");
            }
        }

        public override uint OverallSignature
        {
            get
            {
                // Both accessors throw, so no code path may read or write this property for these
                // blocks.
                throw new InvalidOperationException("Classic blocks don't have an OverallSignature.");
            }

            set
            {
                throw new InvalidOperationException("Classic blocks don't have an OverallSignature.");
            }
        }

        public override int BlockNumber
        {
            get
            {
                return m_OamObject.Number;
            }
        }

        public override FBlockIdentity FBlockIdentity
        {
            get
            {
                // Stays empty when there is no extended header, which makes both prefix tests
                // below fail and yields the default identity.
                var family = string.Empty;
                if (ExtHeader != null)
                {
                    // For the "Safety11" family or the "DSAFETY1" producer the block name is the
                    // key instead of the family; for example, family "Safety11" with a name
                    // starting "F_GLOBDB" gives SafetyDB, while any other family is tested by its
                    // own text. Equals is an exact, case-sensitive match.
                    if (ExtHeader.Family.Equals("Safety11") || ExtHeader.Producer.Equals("DSAFETY1"))
                    {
                        family = ExtHeader.Name;
                    }
                    else
                    {
                        family = ExtHeader.Family;
                    }
                }

                // Tested before the F_FENGDB prefix, so a key matching both prefixes would give
                // SafetyDB.
                if (family.StartsWith("F_GLOBDB"))
                {
                    return new FBlockIdentity(BlockMainRole.Default, BlockOrigin.Siemens, BlockGroup.Default, BlockName.SafetyDB);
                }

                if (family.StartsWith("F_FENGDB"))
                {
                    return new FBlockIdentity(BlockMainRole.Default, BlockOrigin.Siemens, BlockGroup.Default, BlockName.FailsafeSDB);
                }

                // Any other key, including the empty one, maps to BlockName.Default with the same
                // role, origin and group.
                return new FBlockIdentity(BlockMainRole.Default, BlockOrigin.Siemens, BlockGroup.Default, BlockName.Default);
            }

            set
            {
                throw new InvalidOperationException("Classic blocks don't have a FBlockIdentity. Use header attributes instead.");
            }
        }

        public override uint RidOfCtrl1IDb
        {
            get
            {
                throw new InvalidOperationException("This property is not available for clasic PLCs.");
            }

            set
            {
                throw new InvalidOperationException("This property is not available for clasic PLCs.");
            }
        }

        public override string UniqueOnlineName
        {
            get
            {
                // Built from BlockType and BlockNumber, so it needs a wrapped block but no header
                // read.
                return FailsafeBlock.GetAbsoluteName(BlockType, BlockNumber);
            }
        }

        private IOamBlockHeader Header
        {
            get
            {
                // The header read must happen before the property is fetched, because ReadHeader
                // may replace or fill m_OamObject.
                ReadHeader();
                return m_OamObject.Header;
            }
        }

        private IExtOnlineBlockHeader ExtHeader
        {
            get
            {
                ReadHeader();
                return m_OamObject.ExtHeader;
            }
        }

        #endregion

        #region Methods

        public override void SetBlockFailsafeIfrHash(byte[] value)
        {
            throw new InvalidOperationException("Classic blocks don't have a BlockFailsafeIfrHash.");
        }

        public override byte[] GetBlockFailsafeIfrHash()
        {
            throw new InvalidOperationException("Classic blocks don't have a BlockFailsafeIfrHash.");
        }

        public override void SetFailsafeControlFailsafeIfrHash(byte[] value)
        {
            throw new InvalidOperationException("Classic blocks don't have a FailsafeControlFailsafeIfrHash.");
        }

        public override uint FCCconfig
        {
            get
            {
                throw new InvalidOperationException("Classic blocks don't have a FCCconfig.");
            }

            set
            {
                throw new InvalidOperationException("Classic blocks don't have a FCCconfig.");
            }
        }

        public override IFailsafeRtgData RtgData
        {
            get
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Sealed, so no subclass can give classic blocks a working SetRtgData.
        /// </summary>
        public sealed override void SetRtgData(IFailsafeRtgData rtgData, bool consistentUploadEnabled)
        {
            throw new InvalidOperationException("Not valid for classic blocks");
        }

        public override uint RtgNumber
        {
            get
            {
                throw new InvalidOperationException("Classic blocks don't have an RtgNumber.");
            }

            set
            {
                throw new InvalidOperationException("Classic blocks don't have an RtgNumber.");
            }
        }

        public override uint RidOfRtgSysInfoDb
        {
            get
            {
                throw new InvalidOperationException("Classic blocks don't have an RidOfSysInfoDb.");
            }

            set
            {
                throw new InvalidOperationException("Classic blocks don't have an RidOfSysInfoDb.");
            }
        }

        public override IFailsafeProgramInfo FailsafeProgramInfo
        {
            get
            {
                throw new InvalidOperationException("Classic blocks don't have a FailsafeProgramInfo.");
            }
        }

        public override void SetFailsafeProgramInfo(IFailsafeProgramInfo programInfo, bool consistentUploadEnabled)
        {
            throw new InvalidOperationException("Classic blocks don't have a FailsafeProgramInfo.");
        }

        public override int FunctionalSignature
        {
            get
            {
                throw new InvalidOperationException("Classic blocks don't have a functional signature.");
            }

            set
            {
                throw new InvalidOperationException("Classic blocks don't have a functional signature.");
            }
        }

        public override bool SafetyModeBlockQ
        {
            get
            {
                throw new InvalidOperationException("There is no SafetyModeBlock in Classic");
            }
        }

        public override bool HasDeactivatedSafetyModeTimeout
        {
            get
            {
                throw new InvalidOperationException("There is no timeout of deactivated safety mode in Classic");
            }
        }

        public override int SafetyModeBlockConfiguredTimeoutMs
        {
            get
            {
                throw new InvalidOperationException("There is no timeout of deactivated safety mode in Classic");
            }
        }

        public override int SafetyModeBlockRemainingTimeMs
        {
            get
            {
                throw new InvalidOperationException("There is no timeout of deactivated safety mode in Classic");
            }
        }

        public override IList<uint> FailsafeOptiAndCodeCrc
        {
            get
            {
                throw new InvalidOperationException("There is no FailsafeOptiAndCodeCrc in Classic");
            }

            set
            {
                throw new InvalidOperationException("There is no FailsafeOptiAndCodeCrc in Classic");
            }
        }

        public override bool WriteSafetyModeBlockInInput(uint value)
        {
            throw new InvalidOperationException("There is no SafetyModeBlock in Classic");
        }

        public override BlockClass BlockType
        {
            get
            {
                // Maps the block's online type to BlockClass through OnlineUtilities; no header
                // read is needed.
                return OnlineUtilities.ConvertToBlockType(m_OamObject.Type);
            }
        }

        public override ProgrammingLanguage Language
        {
            get
            {
                return m_OamObject.Language.ToBlockHandlingLanguage();
            }
        }

        public override bool FProtectedFlag
        {
            get
            {
                // A missing block reports "not protected" instead of throwing, unlike the other
                // header getters.
                if (m_OamObject == null)
                    return false;
                this.ReadHeader();
                // Tests bit 6 (value 64) of the header Attribute: for example, Attribute 65 gives
                // 65 & 64 = 64, so true; Attribute 63 gives 0, so false. A null header after the
                // read also gives false.
                return m_OamObject.Header != null && (m_OamObject.Header.Attribute & 64U) == 64U;
            }

            set
            {
                throw new InvalidOperationException("Failsafe doesn't have write access to the FProtectedFlag flag of classic blocks.");
            }
        }

        public override bool FailsafeCompliant
        {
            get
            {
                throw new InvalidOperationException("Classic UDT does not have a failsafe compliant attribute");
            }

            set
            {
                throw new InvalidOperationException("Classic UDT does not have a failsafe compliant attribute");
            }
        }

        public override uint Rid
        {
            get
            {
                throw new InvalidOperationException("Classic blocks don't have a RID.");
            }
        }

        public override int GetUploadRelevantParentFolderId
        {
            get
            {
                throw new InvalidOperationException("Classic blocks does not have a parent folder attribute");
            }
        }

        /// <summary>
        /// Stores the block without a null check; only subclasses can construct, and each must
        /// supply ReadHeader.
        /// </summary>
        protected OamBlockAccessBase(IOamBlock oamBlock)
        {
            m_OamObject = oamBlock;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Subclasses must leave m_OamObject.Header and ExtHeader as current as they can; it runs
        /// on every header access, so any caching belongs in the override.
        /// </summary>
        protected abstract void ReadHeader();

        /// <summary>
        /// True whenever a block was wrapped, whether or not its header has been read.
        /// </summary>
        public override bool IsSpecificObjectExisting => this.m_OamObject != null;

        #endregion
    }
}
