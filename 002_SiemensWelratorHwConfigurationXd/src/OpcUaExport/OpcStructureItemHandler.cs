using System;
using System.Collections.Generic;
using System.Linq;
using AMCStructureProvider = Siemens.Automation.DomainServices.StructureProvider.IStructureItem;
using AMCTypeSystem = Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using AADataType = Siemens.Automation.DomainServices.StructureProvider.TypeSystem.IDataType;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// This is a base implementation of the <see cref="IOpcStructureItemHandler"/> and Part of
    /// the OPC UA Export.
    /// 
    /// Its main purpose is the holding of common opc structure items (deprecated) and hardware type structured data types.
    /// The dictionary is structured in a way that the name of the item is identified via a string key. The name can be a Full name or short name.
    /// This is fine because we always has the localId, when we work on a structureItem.
    /// </summary>
    internal class OpcStructureItemHandler : IOpcStructureItemHandler
    {
        /// <summary>
        /// keys are the opc structure item types. Values are a dictionary where the key describes the name of the AMCStructureProvider item and the structure itself
        /// </summary>
        private Dictionary<OpcStructureItemTypes, SortedDictionary<String, AMCStructureProvider>> m_Items = null;

        /// <summary>
        /// Provides access to the structure item that are stored per type
        /// </summary>
        /// <param name="type">specifies what kind of items are accessed</param>
        /// <returns></returns>
        private SortedDictionary<String, AMCStructureProvider> this[OpcStructureItemTypes type]
        {
            get
            {
                // Any type that InitItems did not create throws KeyNotFoundException.
                return m_Items[type];
            }
        }

        #region Strings for Dictionary-Access
        private const string c_Block_OB = "Block_OB";
        private const string c_Block_FB = "Block_FB";
        private const string c_Block_SFB = "Block_SFB";
        private const string c_Block_UDT = "Block_UDT";
        private const string c_Block_DB = "Block_DB";
        private const string c_Block_SDT = "Block_SDT";
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public OpcStructureItemHandler()
        {
            InitItems();
        }

        /// <summary>
        /// This function object, by initializing the array for the structureitems
        /// </summary>
        private void InitItems()
        {
            // Each kind of item gets its own sorted map, so GetListOf returns items ordered by
            // key.
            m_Items = new Dictionary<OpcStructureItemTypes, SortedDictionary<string, AMCStructureProvider>>(); // We need that hashtable for identifying the structured datatypes

            // Init Common Type Collection
            m_Items[OpcStructureItemTypes.CommonTypes] = new SortedDictionary<String, AMCStructureProvider>();

            // Only these five block kinds get maps, plus CommonTypes. There is none for Block_OB,
            // although its constant exists.
            m_Items[OpcStructureItemTypes.Block_DB] = new SortedDictionary<String, AMCStructureProvider>();
            m_Items[OpcStructureItemTypes.Block_FB] = new SortedDictionary<String, AMCStructureProvider>();
            m_Items[OpcStructureItemTypes.Block_UDT] = new SortedDictionary<String, AMCStructureProvider>();
            m_Items[OpcStructureItemTypes.Block_SDT] = new SortedDictionary<String, AMCStructureProvider>();
            m_Items[OpcStructureItemTypes.Block_SFB] = new SortedDictionary<String, AMCStructureProvider>();
        }

        /// <summary>
        /// This function returns the list of structureitems <see cref="AMCStructureProvider"/> given specified by the type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<AMCStructureProvider> GetListOf(OpcStructureItemTypes type)
        {
            return this[type].Values.ToList<AMCStructureProvider>();
        }

        /// <summary>
        /// This function intends to clear all the handled items in the <see cref="OpcStructureItemHandler"/>
        /// </summary>
        public void Clear()
        {
            m_Items.Clear();
            // After Clear the maps are built again, so indexing by a kind set up in InitItems
            // still works.
            InitItems();
        }

        /// <summary>
        /// This function is used for access the stored structure item by its name. 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public AMCStructureProvider GetItemByName(string name)
        {
            AMCStructureProvider item = null;

            // Every enum value is looked up through m_Items. An enum member without a map, for
            // example an OB kind, throws KeyNotFoundException before later maps are searched.
            foreach (OpcStructureItemTypes opcold in Enum.GetValues(typeof(OpcStructureItemTypes)))
            {
                // if the item is stored under the given name we assign the pointer to the item
                // and break the initial foreach loop
                if (m_Items[opcold].TryGetValue(name, out item))
                {
                    // The first map that holds the name wins. Equal names in later maps are never
                    // reached.
                    break;
                }
            }

            // if we found no matching item, we need to fire an exception
            if (item == null)
            {
                // A name that is missing from every map is an export failure, not a null result.
                throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
            }

            return item;
        }

        public void AddStructureItem(AMCStructureProvider item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            AddStructureItemInternal(item);
        }

        private void AddStructureItemInternal(AMCStructureProvider item)
        {
            var type = item.DataType;
            var itemName = item.GetQuotedNamePath();


            // Tags are checked first. A tag with a struct type is stored as a common type.
            if (item.IsTag() == true)
            {
                // Collect the Tags (depcreacted feature)
                HandleCommonDataType(item, itemName);
            }
            else if (type != null && type.IsStruct)
            {
                HandleStructuredType(item);
            }
        }

        /// <summary>
        /// This function is used for handling commontypes. CommonTypes are used for the deprecated 
        /// OPCVariable export. We need this function since this feature was removed in favor
        /// of the common "hardware-type" concept in platform core.
        ///
        /// We keep this function for later use. It might help setup a compatibility function,
        /// that is able to convert older xdd's to the latest specifications without much effort.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="itemName"></param>
        private void HandleCommonDataType(AMCStructureProvider item, string itemName)
        {
            // The quoted name path is the key. Adding a duplicate throws ArgumentException from
            // the dictionary.
            m_Items[OpcStructureItemTypes.CommonTypes].Add(itemName, item);
        }

        /// <summary>
        /// This function is used for identifying the type and storing the
        /// structureitem accordingly in the datatype collection.
        /// </summary>
        /// <param name="item"></param>
        private void HandleStructuredType(AMCStructureProvider item)
        {
            var structName = item.DataType.Struct.RealName();

            // Struct types of any other kind, including OB, are ignored and not stored.
            switch (item.DataType.CtsDataType.RealName())
            {
                case c_Block_DB:
                    // DBs are stored under the item's name, while all other block kinds use the
                    // struct's real name. A duplicate key throws.
                    m_Items[OpcStructureItemTypes.Block_DB].Add(item.GetName(), item);
                    break;

                case c_Block_FB:
                    m_Items[OpcStructureItemTypes.Block_FB].Add(structName, item);
                    break;

                case c_Block_SFB:
                    m_Items[OpcStructureItemTypes.Block_SFB].Add(structName, item);
                    break;

                case c_Block_UDT:
                    m_Items[OpcStructureItemTypes.Block_UDT].Add(structName, item);
                    break;

                case c_Block_SDT:
                    m_Items[OpcStructureItemTypes.Block_SDT].Add(structName, item);
                    break;
            }
        }
    }
}
