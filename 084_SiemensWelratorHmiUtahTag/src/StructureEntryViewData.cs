/*
 * Binds a grid to the structure entries of one parent, kept as a dynamic collection ordered by
 * StructIndex. OnCreate inserts a new entry: it copies the selected row's properties, minus a
 * fixed set that must not be carried over, places the entry one index after that row, and chains
 * its offset after the row. It then loads the siblings at or after the new index, shifts each one
 * up by one, and re-chains their offsets behind the new entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// HmiStructureEntry collection 
    /// </summary>
    public class StructureEntryViewData : HmiObjectViewData
    {
        /// <summary>
        /// Parent of the structure entries.
        /// </summary>
        public HmiObjectHandle Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>
        /// Keeps track of the parent of this instance. 
        /// </summary>
        protected HmiObjectHandle parent = HmiObjectHandle.Empty;

        // Members
        private IHmiObjects? manager;

        /// <summary>
        /// Constructor.
        /// </summary>
        public StructureEntryViewData(IHmiObjects manager, HmiObjectHandle parent, HmiObjectColumn[] columns) :
            base(manager.GetDynamicCollection(null, ParentSelector.Create(parent, "StructIndex ASC"), false), columns)
        {
            // The manager is kept for OnCreate, which creates new entries through it and loads
            // siblings from it; the parent is where those entries are created.
            this.manager = manager;
            this.parent = parent;
        }

        /// <summary>
        /// Create a new StructureEntry with specified parent.
        /// </summary>
        protected override void OnCreate(HmiObjectViewDataCreateEventArgs args)
        {
            // With null args or no manager nothing is created here, but base.OnCreate still runs.
            if ((null != args) && (null != manager))
            {
                // -1 means there is no insertion point. It is also written as the StructIndex when
                // the starting row is not a structure entry, and then the sibling shift is
                // skipped.
                int startStructIndex = -1;
                IHmiObject? startingRow = ConvertToIHmiObject(args.StartingRowId);
                IPropertyAccess? propertyAccess = startingRow as IPropertyAccess;

                if (null != propertyAccess)
                {  // create with propeties (same as selected row)
                    IDictionary? propDictionary = propertyAccess["Properties"] as IDictionary;
                    if (null != propDictionary)
                    {
                        // Properties such as the comment, scaling, start value and limits are
                        // removed from the copied dictionary, so the new entry does not inherit
                        // them from the row it is based on.
                        for (int i = 0; i < dontInitProperties.Count; ++i)
                        {
                            if (propDictionary.Contains(dontInitProperties[i]))
                            {
                                propDictionary.Remove(dontInitProperties[i]);
                            }
                        }
                        if (startingRow!.BaseHmiObject is IHmiStructureEntry)
                        { // if previous object exists create with structindex of this object plus 1 
                          // otherwise we would create the new object at the end that would be wrong
                            startStructIndex = ((IHmiStructureEntry)startingRow.BaseHmiObject).StructIndex + 1;
                        }
                        propDictionary["StructIndex"] = startStructIndex;
                    }
                    // The new entry takes the starting row's name; the name handling is left to
                    // the manager's CreateHmiObject.
                    args.NewObject = manager.CreateHmiObject(parent, startingRow!.Name, propDictionary);
                }
                else // create without propeties
                {
                    args.NewObject = manager.CreateHmiObject(parent);
                }

                // adjust offsets 
                IHmiStructureEntry? newEntry = args?.NewObject?.BaseHmiObject as IHmiStructureEntry;
                if (null != newEntry)
                {
                    // The new entry's offset is chained after the starting row whenever that row
                    // is a structure entry, including when it was created without copied
                    // properties.
                    IHmiStructureEntry? sEntry = startingRow?.BaseHmiObject as IHmiStructureEntry;
                    if (null != sEntry)
                    {
                        // adjust the structoffset of new entry
                        newEntry.AdjustOffset(sEntry);
                    }

                    if (-1 < startStructIndex)
                    {
                        IHmiObjectManagerDataAccess? dataAccess = manager as IHmiObjectManagerDataAccess;
                        if (null != dataAccess)
                        {
                            // Selects every sibling whose index is greater than startStructIndex -
                            // 1, excluding the new entry itself, in ascending order. Example:
                            // starting row index 2 gives a new entry at 3, and the siblings
                            // already at 3,4 are selected.
                            MemberSelector selector = new MemberSelector(
                                            new IMemberSelectorFilter[]
                                            {       // find all entries with higher index than the starting
                                                new ExcludeFilter(true, true, true),
                                                new ParentFilter(newEntry.Parent),              // find elements of the same parent
                                                new NotFilter(new IdFilter(newEntry.Id)),       // exclude the new entry
                                                new StructIndexFilter(startStructIndex - 1, CompareOperator.GreaterThan)
                                            },
                                            "StructIndex ASC"
                                        );

                            List<IHmiStructureEntry>? hGreatStructIdxWithOffset = DAHelper.LoadObjects(dataAccess, selector)
                                .OfType<IHmiStructureEntry>()
                                .Where(entry => entry?.BaseHmiObject is IHmiStructureEntry)
                                .ToList();

                            if (hGreatStructIdxWithOffset?.Count > 0)
                            {
                                startingRow = newEntry;
                                // Each selected sibling gets the next index and an offset chained
                                // after the previous one. Continuing the example, the siblings at
                                // 3,4 become 4,5, with the first following the new entry.
                                foreach (IHmiStructureEntry hCurrent in hGreatStructIdxWithOffset)
                                {
                                    // adjust index
                                    hCurrent.StructIndex = ++startStructIndex;
                                    // adjust the structoffset
                                    hCurrent.AdjustOffset(startingRow as IHmiStructureEntry);
                                    startingRow = hCurrent;
                                }
                            }
                        }
                    }

                }
            }
            // The base implementation runs after the new object and the renumbering are in place.
            base.OnCreate(args);
        }

        /// <summary>
        /// Don't initialize those properties.
        /// </summary>
        private static readonly IList dontInitProperties = new String[]
        {
            "Comment",
            "LinearScaling",
            "ScalingASHigh",
            "ScalingASLow",
            "ScalingOSHigh",
            "ScalingOSLow",
            "StartValue",
            "LimitLow",
            "LimitLowHigh",
            "LimitHighLow",
            "LimitHigh",
        };
    }
}
