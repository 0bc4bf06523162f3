/*
 * Exposes the properties of a watch-table or force-table entry under long model attribute names by
 * wrapping adapters from an underlying property container. A request enters through
 * GetOrCreateOpnsProperty, which first checks the shared Dictionary cache. If the name is not
 * cached, it is translated to the short underlying attribute id. The watch-table factory is tried
 * next, then the force-table factory. A specialised adapter from either factory is cached under
 * the requested name; otherwise the underlying container's adapter for the unchanged name is
 * returned without caching.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing
{
    /// <summary>
    /// Entry-level container whose specialised adapters are built only from attributes present in
    /// VarBLPropertyContainer, and whose built adapters are bound to the Parent core object.
    /// </summary>
    class TableEntryPropertyContainer : OpnsPropertyContainerBase
    {
        public TableEntryPropertyContainer(IPropertyContainer varLinePropertyContainer, ICoreObject parent)
            : base(varLinePropertyContainer, parent)
        {
        }

        /// <summary>
        /// Returns a watch-table adapter only when both the model name and its translated id match
        /// one of the known pairs; any other pair yields null, so the caller can move on to the
        /// force-table factory.
        /// </summary>
        protected IPropertyAdapter GetWatchTableOpnsPropertyAdapter(string opnsAttrName, string blAttrName)
        {
            #region Sanity
            if (opnsAttrName == null)
                throw new ArgumentNullException(nameof(opnsAttrName));
            if (blAttrName == null)
                throw new ArgumentNullException(nameof(blAttrName));
            #endregion

            // The underlying adapter is looked up before any name is compared. A missing
            // underlying attribute therefore returns null for every pair, including the known
            // ones.
            IPropertyAdapter varBLPropertyAdapter = VarBLPropertyContainer[blAttrName];

            if (varBLPropertyAdapter == null)
                return null;

            // The name and address adapters each also receive the other field's underlying
            // adapter, as fetched from the container here. For example, "…WatchTableEntry.Name"
            // with "TagName" also passes the "Address" adapter.
            if ((opnsAttrName == "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.Name") && (blAttrName == "TagName"))
            {
                IPropertyAdapter addressProperty = VarBLPropertyContainer["Address"];
                return new WatchTable_TagNamePropertyAdapter(Parent, varBLPropertyAdapter, addressProperty, new OpnsEngineeringState());
            }

            if ((opnsAttrName == "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.Address") && (blAttrName == "Address"))
            {
                IPropertyAdapter nameProperty = VarBLPropertyContainer["TagName"];
                return new WatchTable_AddressPropertyAdapter(Parent, varBLPropertyAdapter, nameProperty, new OpnsEngineeringState());
            }

            if ((opnsAttrName == "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.DisplayFormat") && (blAttrName == "Format"))
            {
                return new WatchTable_FormatPropertyAdapter(Parent, varBLPropertyAdapter, new OpnsEngineeringState());
            }

            if ((opnsAttrName == "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.MonitorTrigger") && (blAttrName == "MonitorTrigger"))
            {
                return new WatchTable_MonitorTriggerPropertyAdapter(Parent, varBLPropertyAdapter, new OpnsEngineeringState());
            }

            if ((opnsAttrName == "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.ModifyTrigger") && (blAttrName == "ModifyTrigger"))
            {
                return new WatchTable_ModifyTriggerPropertyAdapter(Parent, varBLPropertyAdapter, new OpnsEngineeringState());
            }

            if ((opnsAttrName == "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.ModifyValue") && (blAttrName == "Value"))
            {
                return new WatchTable_ModifyValuePropertyAdapter(Parent, varBLPropertyAdapter, new OpnsEngineeringState());
            }

            // Unlike the other branches, the intention adapter is built without an
            // OpnsEngineeringState.
            if ((opnsAttrName == "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.ModifyIntention") && (blAttrName == "ModifyValueCheckBox"))
            {
                return new WatchTable_IntentionPropertyAdapter(Parent, varBLPropertyAdapter);
            }

            // Reached by every force-table name and every unmapped name, which
            // GetOrCreateOpnsProperty relies on to fall through to the next factory.
            return null;
        }

        /// <summary>
        /// Same scheme as the watch-table factory but keyed on ForceTableEntry names. There is no
        /// trigger branch for modifying here, because force entries expose only MonitorTrigger.
        /// </summary>
        protected IPropertyAdapter GetForceTableOpnsPropertyAdapter(string opnsAttrName, string blAttrName)
        {
            #region Sanity
            if (opnsAttrName == null)
                throw new ArgumentNullException(nameof(opnsAttrName));
            if (blAttrName == null)
                throw new ArgumentNullException(nameof(blAttrName));
            #endregion

            IPropertyAdapter varBLPropertyAdapter = VarBLPropertyContainer[blAttrName];

            if (varBLPropertyAdapter == null)
                return null;

            if ((opnsAttrName == "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.Name") && (blAttrName == "TagName"))
            {
                IPropertyAdapter addressProperty = VarBLPropertyContainer["Address"];
                return new ForceTable_TagNamePropertyAdapter(Parent, varBLPropertyAdapter, addressProperty, new OpnsEngineeringState());
            }

            if ((opnsAttrName == "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.Address") && (blAttrName == "Address"))
            {
                IPropertyAdapter nameProperty = VarBLPropertyContainer["TagName"];
                return new ForceTable_AddressPropertyAdapter(Parent, varBLPropertyAdapter, nameProperty, new OpnsEngineeringState());
            }

            if ((opnsAttrName == "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.DisplayFormat") && (blAttrName == "Format"))
            {
                return new ForceTable_FormatPropertyAdapter(Parent, varBLPropertyAdapter, new OpnsEngineeringState());
            }

            if ((opnsAttrName == "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.MonitorTrigger") && (blAttrName == "MonitorTrigger"))
            {
                return new ForceTable_MonitorTriggerPropertyAdapter(Parent, varBLPropertyAdapter, new OpnsEngineeringState());
            }

            // The force value shares the underlying "Value" attribute with the watch table's
            // ModifyValue; only the model name decides which adapter type wraps it.
            if ((opnsAttrName == "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.ForceValue") && (blAttrName == "Value"))
            {
                return new ForceTable_ForceValuePropertyAdapter(Parent, varBLPropertyAdapter, new OpnsEngineeringState());
            }

            if ((opnsAttrName == "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.ForceIntention") && (blAttrName == "ForceValueCheckBox"))
            {
                return new ForceTable_IntentionPropertyAdapter(Parent, varBLPropertyAdapter);
            }

            return null;
        }

        /// <summary>
        /// Cache-first lookup. Repeated requests for a specialised name return the same adapter
        /// instance, while fallback adapters are fetched from the underlying container on each
        /// call.
        /// </summary>
        protected override IPropertyAdapter GetOrCreateOpnsProperty(string name)
        {
            if (Dictionary.TryGetValue(name, out IPropertyAdapter opnsPropertyAdapter))
                return opnsPropertyAdapter;

            string propertyAdapterId = ConvertModelAttributeToPropertyAdapterAttributeId(name);

            // The watch factory is tried first. For a force-table name it does the underlying
            // lookup and then returns null, so the force factory repeats that lookup before
            // matching.
            opnsPropertyAdapter = GetWatchTableOpnsPropertyAdapter(name, propertyAdapterId);
            if (opnsPropertyAdapter == null)
                opnsPropertyAdapter = GetForceTableOpnsPropertyAdapter(name, propertyAdapterId);

            // Only specialised adapters are cached. Because the early TryGetValue return prevents
            // a second Add for the same name, no duplicate key is added here.
            if (opnsPropertyAdapter != null)
                Dictionary.Add(name, opnsPropertyAdapter);

            // Fallback for names neither factory handles: the raw model name is used, not the
            // translated id, and a null result is returned as is.
            if (opnsPropertyAdapter == null)
                opnsPropertyAdapter = VarBLPropertyContainer[name];

            return opnsPropertyAdapter;
        }

        /// <summary>
        /// Maps each model attribute name to the short id of the underlying attribute. Watch and
        /// force variants of the same field share one id.
        /// </summary>
        protected override string ConvertModelAttributeToPropertyAdapterAttributeId(string attribute)
        {
            if ((attribute == "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.Name")
                || (attribute == "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.Name"))
            {
                return "TagName";
            }

            if ((attribute == "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.Address")
                || (attribute == "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.Address"))
            {
                return "Address";
            }

            if ((attribute == "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.DisplayFormat")
                || (attribute == "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.DisplayFormat"))
            {
                return "Format";
            }

            if ((attribute == "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.MonitorTrigger")
                || (attribute == "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.MonitorTrigger"))
            {
                return "MonitorTrigger";
            }

            // ForceValue and ModifyValue both map to "Value"; for instance,
            // "…WatchTableEntry.ModifyValue" becomes "Value", so the watch factory builds
            // WatchTable_ModifyValuePropertyAdapter.
            if ((attribute == "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.ForceValue")
                || (attribute == "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.ModifyValue"))
            {
                return "Value";
            }

            if (attribute == "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.ForceIntention")
            {
                return "ForceValueCheckBox";
            }

            if (attribute == "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.ModifyIntention")
            {
                return "ModifyValueCheckBox";
            }

            // Only the watch-table variant exists, so a force-table ModifyTrigger name passes
            // through unchanged.
            if (attribute == "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.ModifyTrigger")
            {
                return "ModifyTrigger";
            }

            // Unknown names are returned unchanged. The factories then match no branch and return
            // null, which leads to the fallback lookup.
            return attribute;
        }
    }
}
