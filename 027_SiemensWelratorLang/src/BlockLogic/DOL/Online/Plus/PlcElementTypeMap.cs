using System.Collections.Generic;
using Siemens.Automation.OMSPlus;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// The PLC element types of a block read from a device: each element type's key (as the block's tag types name
    /// it) paired with the rid of the attribute instance the device keeps for it. The online cache looks a tag's type
    /// up by its key to give the created block the element type's extended attribute.
    /// </summary>
    public class PlcElementTypeMap
    {
        private readonly Dictionary<uint, AttributeInstanceRid> m_ByElementType = new Dictionary<uint, AttributeInstanceRid>();

        /// <summary>The map of the pairs read from the device; a key given twice keeps its last rid.</summary>
        public PlcElementTypeMap(IEnumerable<KeyValuePair<uint, AttributeInstanceRid>> pairs)
        {
            foreach (KeyValuePair<uint, AttributeInstanceRid> pair in pairs)
            {
                m_ByElementType[pair.Key] = pair.Value;
            }
        }

        /// <summary>The rid paired with the element type's key; false where the block has no such element type.</summary>
        public bool TryGetValueByFirst(uint elementTypeKey, out AttributeInstanceRid rid)
        {
            return m_ByElementType.TryGetValue(elementTypeKey, out rid);
        }
    }
}
