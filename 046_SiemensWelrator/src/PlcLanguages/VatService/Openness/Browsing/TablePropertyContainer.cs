/*
 * Exposes table-level properties, the table name and a consistency flag, for watch and force
 * tables by wrapping or creating adapters over an underlying property container.
 * GetOrCreateOpnsProperty checks the shared Dictionary cache, translates the name to an underlying
 * attribute id, asks GetTableOpnsPropertyAdapter for a specialised adapter and caches it. Names
 * without a specialised adapter are read from the underlying container without caching.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing
{
    class TablePropertyContainer : OpnsPropertyContainerBase
    {
        public TablePropertyContainer(IPropertyContainer varLinePropertyContainer, ICoreObject parent)
            : base(varLinePropertyContainer, parent)
        {
        }

        IPropertyAdapter GetTableOpnsPropertyAdapter(string opnsAttrName, string blAttrName)
        {
            #region Sanity
            if (opnsAttrName == null)
                throw new ArgumentNullException(nameof(opnsAttrName));
            if (blAttrName == null)
                throw new ArgumentNullException(nameof(blAttrName));
            #endregion

            // The consistency adapter is created before the underlying lookup and takes no
            // underlying adapter, so it is returned even when the container has no attribute for
            // the translated id.
            if (opnsAttrName == "Siemens.Welrator.PlcLanguages.VatService.Openness.TableIsConsistent")
            {
                return new Table_IsConsistentPropertyAdapter(Parent, new OpnsEngineeringState());
            }

            IPropertyAdapter varBLPropertyAdapter = VarBLPropertyContainer[blAttrName];

            if (varBLPropertyAdapter == null)
                return null;

            // Only the model name is compared here, since both table-name attributes were already
            // translated to the same underlying name attribute.
            if (opnsAttrName == "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableName")
            {
                return new ForceTable_TableNamePropertyAdapter(Parent, varBLPropertyAdapter, new OpnsEngineeringState());
            }

            if (opnsAttrName == "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableName")
            {
                return new WatchTable_TableNamePropertyAdapter(Parent, varBLPropertyAdapter, new OpnsEngineeringState());
            }

            return null;
        }

        protected override IPropertyAdapter GetOrCreateOpnsProperty(string name)
        {
            if (Dictionary.TryGetValue(name, out IPropertyAdapter opnsPropertyAdapter))
                return opnsPropertyAdapter;

            string propertyAdapterId = ConvertModelAttributeToPropertyAdapterAttributeId(name);

            opnsPropertyAdapter = GetTableOpnsPropertyAdapter(name, propertyAdapterId);

            if (opnsPropertyAdapter != null)
                Dictionary.Add(name, opnsPropertyAdapter);

            // Uncached fallback using the original model name; it may return null.
            if (opnsPropertyAdapter == null)
                opnsPropertyAdapter = VarBLPropertyContainer[name];

            return opnsPropertyAdapter;
        }

        protected override string ConvertModelAttributeToPropertyAdapterAttributeId(string attribute)
        {
            // Both table-name attributes map to the core object's generic Name attribute id. All
            // other names pass through unchanged.
            if ((attribute == "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableName")
                || (attribute == "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableName"))
            {
                return "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";
            }

            return attribute;
        }
    }
}
