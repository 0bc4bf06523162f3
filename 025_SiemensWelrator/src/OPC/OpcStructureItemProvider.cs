using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Welrator.Lang.DBInterface;
using Siemens.Welrator.Lang.Attributes;
using Siemens.Welrator.Lang.DBInterface.Internal.CTS;
using Siemens.Welrator.Lang.DBInterface.Internal.StructureProviders.Blocks;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// Provides the opc structure items.
    /// </summary>
    internal class OpcStructureItemProvider : IOpcStructureItemProvider
    {
        #region Fields

        /// <summary>
        /// Holds the items.
        /// </summary>
        private PEDictionary<OpcStructureItemTypes,
            SortedDictionary<string, IStructureItem>> m_Items;

        /// <summary>
        /// Constant for the block type 'OB'.
        /// </summary>
        private const string c_Block_OB = "Block_OB";

        /// <summary>
        /// Constant for the block type 'FB'.
        /// </summary>
        private const string c_Block_FB = "Block_FB";

        /// <summary>
        /// Constant for the block type 'FBT'.
        /// </summary>
        private const string c_Block_FBT = "Block_FBT";

        /// <summary>
        /// Constant for the block type 'SFB'.
        /// </summary>
        private const string c_Block_SFB = "Block_SFB";

        /// <summary>
        /// Constant for the block type 'UDT'.
        /// </summary>
        private const string c_Block_UDT = "Block_UDT";

        /// <summary>
        /// Constant for the block type 'DB'.
        /// </summary>
        private const string c_Block_DB = "Block_DB";

        /// <summary>
        /// Constant for the block type 'SDT'.
        /// </summary>
        private const string c_Block_SDT = "Block_SDT";

        /// <summary>
        /// Unlinked information
        /// </summary>
        private const string c_PropertyAdapterUnlinkedInfo =
            "PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.Unlinked";

        /// <summary>
        /// Unlinked DBAccessibleFromOPCUA
        /// </summary>
        private const string c_PropertyAdapterDBAccessibleOPCUA =
            "Siemens.Welrator.Lang.Model.Blocks.IExpandoInformationData.DBAccessibleFromOPCUA";

        #endregion

        #region Properties

        /// <summary>
        /// Gets the structure item with the specified type.
        /// </summary>
        private SortedDictionary<string, IStructureItem> this[OpcStructureItemTypes type]
        {
            get
            {
                // Every key used is created in InitItems. A type with no bucket there, such as
                // Block_OB, has no list.
                return m_Items[type];
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        public OpcStructureItemProvider()
        {
            InitItems();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Inits the items.
        /// </summary>
        private void InitItems()
        {
            m_Items = new PEDictionary
                <OpcStructureItemTypes, SortedDictionary<string, IStructureItem>>();
            // Each kind gets its own SortedDictionary, so GetListOf returns items ordered by key,
            // not by the order they were found.
            m_Items[OpcStructureItemTypes.CommonTypes] =
                new SortedDictionary<string, IStructureItem>();
            m_Items[OpcStructureItemTypes.Block_DB] =
                new SortedDictionary<string, IStructureItem>();
            m_Items[OpcStructureItemTypes.Block_FB] =
                new SortedDictionary<string, IStructureItem>();
            m_Items[OpcStructureItemTypes.Block_FBT] =
                new SortedDictionary<string, IStructureItem>();
            m_Items[OpcStructureItemTypes.Block_UDT] =
                new SortedDictionary<string, IStructureItem>();
            m_Items[OpcStructureItemTypes.Block_SDT] =
                new SortedDictionary<string, IStructureItem>();
            m_Items[OpcStructureItemTypes.Block_SFB] =
                new SortedDictionary<string, IStructureItem>();
        }

        /// <summary>
        /// Gets the structure items of the given type.
        /// </summary>
        public List<IStructureItem> GetListOf(OpcStructureItemTypes type)
        {
            return this[type].Values.ToList();
        }

        /// <summary>
        /// Clears items.
        /// </summary>
        public void Clear()
        {
            m_Items.Clear();
            // The buckets are recreated after clearing, so the indexer and GetListOf keep working
            // after Clear.
            InitItems();
        }

        /// <summary>
        /// Adds an structure item.
        /// </summary>
        /// <param name="item">The structure item.</param>
        public void AddStructureItem(IStructureItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            AddStructureItemInternal(item);
        }

        /// <summary>
        /// Adds an structure item.
        /// </summary>
        /// <param name="item">The structure item.</param>
        private void AddStructureItemInternal(IStructureItem item)
        {
            IDataType dataType = item.DataType;
            // Tags are keyed by their quoted name path. Adding the same path twice throws from
            // Dictionary.Add.
            string itemName = item.GetQuotedNamePath();
            if (item.IsTag())
            {
                HandleCommonDataType(item, itemName);
            }
            else
            {
                // Non-tag items that are not structs are dropped without notice.
                if (dataType.IsStruct)
                {
                    HandleStructuredType(item);
                }
            }
        }

        /// <summary>
        /// Handles the common data type.
        /// </summary>
        private void HandleCommonDataType(IStructureItem item, string itemName)
        {
            m_Items[OpcStructureItemTypes.CommonTypes].Add(itemName, item);
        }

        /// <summary>
        /// Check if the item can be exported according to the definition in the section "Accessibility from the OPC UA client" on the 'OPC UA Server Interface' tab in the DB editor.
        /// </summary>
        /// <param name="item">DB Item</param>
        /// <returns>True if it can export</returns>
        private bool CanExportDB(IStructureItem item)
        {
            // Items that are not DBs always pass this check. Only DBs are filtered by the two
            // flags.
            if (item.DataType.CtsDataType.RealName() != c_Block_DB)
            {
                return true;
            }
            bool isUnlinkedDB = IsUnlinkedDB(item);
            bool isDBAccessibleOPCUA = IsDBAccessibleFromOPCUA(item);

            // A DB is exported only when it is linked and open to OPC UA clients.
            return !isUnlinkedDB && isDBAccessibleOPCUA;
        }
        /// <summary>
        /// check if DB can open to OPCUA client
        /// </summary>
        /// <param name="item">item</param>
        /// <returns>ture = export DB to opc ua client</returns>
        private bool IsDBAccessibleFromOPCUA(IStructureItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            IPropertyAdapter property = GetPropertyContainer(item)[c_PropertyAdapterDBAccessibleOPCUA];
            if (property == null)
            {
                // no property - no export
                return false;
            }

            // A present property with a null value counts as accessible, and the DB is exported.
            if (property != null  && property.PropertyValue == null)
            {
                //Nonoptimized DB
                return true;
            }
            // The cast throws if the property holds a non-bool value.
            return (bool)property.PropertyValue;
        }
        /// <summary>
        /// Get unlinked flag for the database.
        /// </summary>
        /// <param name="item">database item.</param>
        /// <returns>unlinked flag</returns>
        private bool IsUnlinkedDB(IStructureItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (item.DataType.CtsDataType.RealName() != c_Block_DB)
            {
                return false;
            }

            IPropertyAdapter property = GetPropertyContainer(item)[c_PropertyAdapterUnlinkedInfo];
            // A missing property counts as linked. A present property with a null value would
            // throw on the unboxing cast.
            if (property == null || !(bool)property.PropertyValue)
            {
                return false;
            }

            return true;
        }

        private IPropertyContainer GetPropertyContainer(IStructureItem item)
        {
            IBrowsable browsable = (item as IServiceProvider).GetService(typeof(IBrowsable)) as IBrowsable;

            IPropertyContainer propertyContainer = null;
            if (browsable != null)
            {
                propertyContainer = (browsable as IServiceProvider).GetService(typeof(Siemens.Automation.Basics.DataBinding.IPropertyContainer)) as Siemens.Automation.Basics.DataBinding.IPropertyContainer;
            }
            if (propertyContainer == null)
            {
                // Both lookups must succeed. A missing property container throws here instead of
                // reading as "not exported".
                throw new InvalidOperationException("The item is either no browsable or has no property container.");
            }
            return propertyContainer;
        }
        /// <summary>
        /// Handles the structured item.
        /// </summary>
        private void HandleStructuredType(IStructureItem item)
        {
            // extracts the function type
            string functionType = item.DataType.CtsDataType.RealName();
            // Struct must be non-null for every structured item, even the DB and OB cases that do
            // not use structName.
            string structName = item.DataType.Struct.RealName();

            // A structure without members is skipped for every kind, before any DB check runs.
            if ((item.Children == null) || (item.Children.Count == 0))
            {
                return;
            }
            switch (functionType)
            {
                case c_Block_DB:
                    if (!CanExportDB(item))
                        break;
                    // DBs are keyed by item name, while every other kind is keyed by struct name.
                    // So two DBs of the same type stay separate entries.
                    m_Items[OpcStructureItemTypes.Block_DB].Add(item.GetName(), item);
                    break;

                case c_Block_FB:
                    m_Items[OpcStructureItemTypes.Block_FB].Add(structName, item);
                    break;

                // OBs are recognized but never collected.
                case c_Block_OB:
                    break;

                case c_Block_FBT:
                    m_Items[OpcStructureItemTypes.Block_FBT].Add(structName, item);
                    break;

                case c_Block_SFB:
                    m_Items[OpcStructureItemTypes.Block_SFB].Add(structName, item);
                    break;
                case c_Block_UDT:
                    // A UDT can be reached more than once, for example through several users of
                    // it. Only the first occurrence is kept, whereas the other kinds throw on
                    // duplicates.
                    if (m_Items[OpcStructureItemTypes.Block_UDT].ContainsKey(structName))
                        break;
                    m_Items[OpcStructureItemTypes.Block_UDT].Add(structName, item);
                    break;
                case c_Block_SDT:
                    m_Items[OpcStructureItemTypes.Block_SDT].Add(structName, item);
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
}
