/*
 * Builds and splits the OMS+ online rids of blocks and global constants using two static tables
 * keyed by block class. A block rid packs a 16-bit type code into its upper half and the block
 * number into its lower half. GetBlockRid, GetBlockTypeFromRid and GetBlockNumberFromRid therefore
 * undo one another for the six classes that have a type code. Members that call CheckFeatureSet
 * throw on the global service; the global constants, block class rid and block number members work
 * there too.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService
{
    /// <summary>
    /// Rids of the OMS+ online objects. A block rid holds the type code of its block class in the
    /// upper 16 bits and the block number in the lower 16 bits (the layout the block lookup by rid
    /// reads); global constants rids hold their class rid and number the same way. Without a
    /// feature set (the global service) only the version independent members may be called.
    /// </summary>
    internal class RidService : IRidService
    {
        /// <summary>
        /// Type codes for the upper 16 bits of a block rid. Every value is distinct, so the reverse
        /// lookup by value finds at most one class. Example: DB 5 gives (37376 &lt;&lt; 16) | 5 =
        /// 0x92000005.
        /// </summary>
        private static readonly Dictionary<BlockClass, ushort> s_BlockTypeCodes = new Dictionary<BlockClass, ushort>
        {
            { BlockClass.UDT, 37120 },
            { BlockClass.DB, 37376 },
            { BlockClass.FB, 37632 },
            { BlockClass.FC, 37888 },
            { BlockClass.OB, 38144 },
            { BlockClass.FBT, 38400 },
        };

        // Class rids of the block classes, as the upload transformators key them.
        private static readonly Dictionary<BlockClass, uint> s_BlockClassRids = new Dictionary<BlockClass, uint>
        {
            { BlockClass.UDT, 2554u },
            { BlockClass.DB, 2574u },
            { BlockClass.FB, 2578u },
            { BlockClass.FC, 2579u },
            { BlockClass.OB, 2610u },
        };

        /// <summary>
        /// Null for the global service. CheckFeatureSet tests it, and nothing else here reads it.
        /// </summary>
        private readonly IFeatureSetProvider m_FeatureSetProvider;

        internal RidService(IFeatureSetProvider featureSetProvider)
        {
            m_FeatureSetProvider = featureSetProvider;
        }

        public OnlineRid GetGlobalConstantsRid(OnlineRid classRid, uint number)
        {
            // The class rid moves to the upper half, so any of its bits above bit 15 are shifted
            // out of the uint. Only the low 16 bits of the number are kept; for example, number
            // 0x10003 keeps 3.
            return new OnlineRid(((uint)classRid << 16) | (number & 0xFFFF));
        }

        public OnlineRid GetEventRid(ICoreObject coreObject)
        {
            throw new NotSupportedException("The rid of an event is not known to this rid service.");
        }

        public OnlineRid GetBlockClassRid(ICoreObject coreObject)
        {
            uint classRid;
            // FBT has a type code but no class rid. An FBT therefore throws ArgumentException
            // here, like any other class missing from s_BlockClassRids.
            if (!s_BlockClassRids.TryGetValue(GetIecplObject(coreObject).Blocktype, out classRid))
            {
                throw new ArgumentException("The object is no block with an online class.", nameof(coreObject));
            }
            return new OnlineRid(classRid);
        }

        public OnlineRid GetEventClassRid(ICoreObject coreObject)
        {
            throw new NotSupportedException("The class rid of an event is not known to this rid service.");
        }

        public OnlineRid GetConfiguredTypeRid(ICoreObject coreObject)
        {
            throw new NotSupportedException("The configured type rid is not known to this rid service.");
        }

        public int GetBlockNumberFromRid(OnlineRid blockRid)
        {
            // Takes the lower 16 bits, so the result lies in 0..65535 and is never negative.
            return (int)((uint)blockRid & 0xFFFF);
        }

        public ICoreObject GetDbSubstituteObject(ICoreObject coreObject)
        {
            throw new NotSupportedException("DB substitutes are not known to this rid service.");
        }

        public OnlineRid CreateDbSubstituteRid(ICoreObject originalObject, ICoreObject substituteObject)
        {
            throw new NotSupportedException("DB substitutes are not known to this rid service.");
        }

        public OnlineRid GetBlockRid(ICoreObject coreObject)
        {
            CheckFeatureSet();
            var block = GetIecplObject(coreObject);
            ushort typeCode;
            if (!s_BlockTypeCodes.TryGetValue(block.Blocktype, out typeCode))
            {
                throw new ArgumentException("The object is no block with an online rid.", nameof(coreObject));
            }
            // The block class picks the upper half. The cast to ushort keeps only the low 16 bits
            // of the block number, so a number above 65535 loses its upper bits.
            return new OnlineRid(((uint)typeCode << 16) | (ushort)block.Number);
        }

        public OnlineRid GetEsInfoRid(EsSourceInfoShape esSourceInfoShape)
        {
            CheckFeatureSet();
            // The feature set is checked before the throw, so the global service reports
            // InvalidOperationException here rather than NotSupportedException.
            throw new NotSupportedException("The rids of the ES source infos are not known to this rid service.");
        }

        public OnlineRid GetObjectContainerChangesRid()
        {
            CheckFeatureSet();
            throw new NotSupportedException("The rid of the object container changes is not known to this rid service.");
        }

        public OnlineRid GetConfiguredTypeRid(OnlineRid rid)
        {
            CheckFeatureSet();
            throw new NotSupportedException("The configured type rid is not known to this rid service.");
        }

        public OnlineRid GetDbSubstituteRid(ICoreObject coreObject, out ulong typeinfoModeTime)
        {
            CheckFeatureSet();
            throw new NotSupportedException("DB substitutes are not known to this rid service.");
        }

        public BlockClass GetBlockTypeFromRid(OnlineRid blockRid)
        {
            CheckFeatureSet();
            // Example: 0x92000005 shifts to 0x9200 = 37376, which matches DB. A code not in the
            // table, such as 0, gives BlockClass.Unknown instead of an exception.
            var typeCode = (ushort)((uint)blockRid >> 16);
            foreach (var entry in s_BlockTypeCodes)
            {
                if (entry.Value == typeCode)
                {
                    return entry.Key;
                }
            }
            return BlockClass.Unknown;
        }

        private void CheckFeatureSet()
        {
            if (m_FeatureSetProvider == null)
            {
                throw new InvalidOperationException("The global rid service serves no version dependent rids.");
            }
        }

        private static IIECPLObject GetIecplObject(ICoreObject coreObject)
        {
            // A null object fails here with ArgumentNullException before any block type lookup
            // runs.
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }
            return coreObject.GetIECPLObject();
        }
    }
}
