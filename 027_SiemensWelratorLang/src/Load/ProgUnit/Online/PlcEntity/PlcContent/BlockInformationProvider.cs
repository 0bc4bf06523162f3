using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    internal class BlockInformationProvider : IBlockInformationProvider
    {
        /// <summary>
        /// Lazily created shared instance; the null check and assignment are not synchronised, so
        /// two threads can each create one, which does no harm because the class holds no state.
        /// </summary>
        private static BlockInformationProvider s_instance;

        private BlockInformationProvider()
        {
        }

        public static IBlockInformationProvider CreateInstance()
            => s_instance ?? (s_instance = new BlockInformationProvider());

        /// <summary>
        /// Gets block number information for all available blocks (OBs, FBs, FCs, DBs).
        /// </summary>
        /// <param name="unit">The SWUnit to get block information from.</param>
        /// <param name="iecplFacade">The IECPL facade to get block information from.</param>
        /// <exception cref="System.ArgumentNullException">
        /// unit
        /// or
        /// iecplFacade
        /// </exception>
        public Dictionary<BlockClass, Dictionary<int, IIECPLObject>> GetBlockNumberInfo(
            ISplSwUnit unit,
            IIecplFacade iecplFacade)
        {
            if (unit == null)
                throw new ArgumentNullException(nameof(unit));
            if (iecplFacade == null)
                throw new ArgumentNullException(nameof(iecplFacade));

            var result = new Dictionary<BlockClass, Dictionary<int, IIECPLObject>>();

            // OBs, FCs and DBs are expected among the elements of this type, since the results are
            // grouped by the block class reported by the IECPL object.
            var unitElements = unit.GetUnitElementsByTypes(SplUnitCodeElementType.FunctionBlock);
            foreach (ISplSwUnitCodeElement unitElement in unitElements)
            {
                var iecplObject = iecplFacade.GetIECPLObject(unitElement.CoreObject);
                // Elements without an IECPL object are skipped and do not show up in the result.
                if (iecplObject != null)
                {
                    var blockType = iecplObject.Blocktype;
                    var blockNumber = iecplObject.Number;
                    if (!result.ContainsKey(blockType))
                        result[blockType] = new Dictionary<int, IIECPLObject>();
                    // If two blocks share a class and number, the first one found is kept and
                    // later ones are ignored.
                    if (!result[blockType].ContainsKey(blockNumber))
                        result[blockType].Add(blockNumber, iecplObject);
                }
            }

            return result;
        }

        /// <summary>
        /// Finds the OB cardinality from the given block numbers.
        /// </summary>
        /// <param name="blockNumberInfo">The block number information.</param>
        /// <returns>
        /// OB cardinality of all OBs. OB event type as key and cardinality as value.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">blockNumberInfo</exception>
        public Dictionary<string, int> GetOBCardinality(
            Dictionary<BlockClass, Dictionary<int, IIECPLObject>> blockNumberInfo)
        {
            if (blockNumberInfo == null)
                throw new ArgumentNullException(nameof(blockNumberInfo));
            var result = new Dictionary<string, int>();

            // try to get the OBs
            if (!blockNumberInfo.TryGetValue(BlockClass.OB, out Dictionary<int, IIECPLObject> obBlockInfo))
                return result;

            // find all OBs and sum up the cardinality of all OB events
            foreach (var blockInfo in obBlockInfo.Values)
            {
                var blockSubtype = blockInfo.Subtype;
                // Only the text after the first dot is the event type; for a subtype such as
                // "X.Y.Z" the key is "Y.Z". Subtypes without a dot are not counted.
                var dotIndex = blockSubtype.IndexOf('.');
                if (dotIndex >= 0)
                {
                    var blockEvent = blockSubtype.Substring(dotIndex + 1);
                    if (!result.TryGetValue(blockEvent, out int cardinality))
                        cardinality = 0;
                    // Each OB counts once for its event type; three OBs whose subtype ends in the
                    // same event give a count of 3.
                    ++cardinality;
                    result[blockEvent] = cardinality;
                }
            }

            return result;
        }
    }
}
