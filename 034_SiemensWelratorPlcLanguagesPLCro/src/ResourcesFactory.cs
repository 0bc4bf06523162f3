/*
 * Supplies the resources grid with its root collection and keeps the device limits and usage
 * totals that the grid rows read. GetRootItems reads the limits from the target's MDD through
 * InitMaxMemoryData, captures the domain grid and its selection provider, then builds the "All"
 * collection over the target program. CheckIfUsedMemoryInRange and GetUsedRetentiveMemory follow
 * the same path without a grid: each replaces the root collection and FrameInformation with a
 * narrower query ("MemoryOnly" or "RetainMemoryOnly"), runs it, and then reads the Used*
 * properties. SetCurrentCell forwards the selected row's core object to the ResourcesControl two
 * levels above the grid's base control.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef.ResourcesView;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Model.Infrastructure.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// factory for the resources grid
    /// </summary>
    internal class ResourcesFactory : PSFactoryBase, IResourceInformations
    {
        /// <summary>
        /// Holds the latest collection built by GetRootItems, GetUsedRetentiveMemory or
        /// CheckIfUsedMemoryInRange, so Lookup answers from whichever of these ran last.
        /// </summary>
        internal ResourcesCollection ResourcesRootCollection { get; set; }
        /// <summary>
        /// True only when the MDD reports separate memory for code and data; MaxWorkMemoryValue
        /// then holds only the code share.
        /// </summary>
        internal bool CanSeperateMemory { get; private set; }
        internal bool LoadMemoryExpandable { get; private set; }
        /// <summary>
        /// Set to -1 at the start of each InitMaxMemoryData call, and it stays -1 when no MDD is
        /// found.
        /// </summary>
        internal long MaxLoadMemoryValue { get; set; }
        internal int MaxWorkMemoryValue { get; private set; }
        internal int MaxDataWorkMemoryValue { get; private set; }
        internal int MaxRetentiveMemoryValue { get; private set; }
        internal int MaxSmcWeightValue { get; private set; }
        internal int MaxSmcExtWeightValue { get; private set; }
        /// <summary>
        /// The Used* totals and the I/O counts below are plain values with public setters; nothing
        /// in this class computes them.
        /// </summary>
        internal long UsedLoadMemory { get; set; }
        internal long UsedWorkMemory { get; set; }
        internal long UsedDataWorkMemory { get; set; }
        internal long UsedRetentiveMemory { get; set; }
        internal long UsedSmcWeight { get; set; }
        internal long UsedSmcExtWeight { get; set; }
        internal int ConfiguredDIs { get; set; }
        internal int ConfiguredDOs { get; set; }
        internal int ConfiguredAIs { get; set; }
        internal int ConfiguredAOs { get; set; }
        internal int UsedDIs { get; set; }
        internal int UsedDOs { get; set; }
        internal int UsedAIs { get; set; }
        internal int UsedAOs { get; set; }

        public ResourcesFactory()
        {
            UsedLoadMemory = 0;
        }

        /// <summary>
        /// Publishes a one-element core-object collection as the selection when the row is a
        /// ResourcesItem whose core object is alive and has a persistence that can create the
        /// collection; in every other case, including a null row, the control's selection is
        /// cleared.
        /// </summary>
        public override void SetCurrentCell(string colId, string rowId, object curRowDomainGridObject)
        {
            // get the domain grid-object and the related core object
            if (curRowDomainGridObject != null)
            {
                ICoreObjectCollection selectedCoreIecplObjectCollection = null;
                var objDomainGridObject = curRowDomainGridObject as ResourcesItem;
                if ((objDomainGridObject != null) && (objDomainGridObject.CoreIecplObject != null) &&
                    (objDomainGridObject.CoreIecplObject.IsDeleted == false) && (objDomainGridObject.CoreIecplObject.IsDeleting == false) &&
                    (objDomainGridObject.CoreIecplObject.Context != null) && (objDomainGridObject.CoreIecplObject.Context.Persistence != null))
                {
                    selectedCoreIecplObjectCollection = objDomainGridObject.CoreIecplObject.Context.Persistence.CreateCoreObjectCollection();
                    selectedCoreIecplObjectCollection.Add(objDomainGridObject.CoreIecplObject);
                }

                // selectedCoreIecplObjectCollection is non-null only when the first test passed,
                // so objDomainGridObject cannot be null inside this branch.
                if ((selectedCoreIecplObjectCollection != null) && (objDomainGridObject.CoreIecplObject != null) && (objDomainGridObject.CoreIecplObject.IsDeleting == false) && (objDomainGridObject.CoreIecplObject.IsDeleted == false))
                {
                    SelectedGridObjects = selectedCoreIecplObjectCollection;

                    // m_IDomainGrid is the grid that GetRootItems takes from the collection
                    // context; the ResourcesControl is expected to be the grandparent of its base
                    // control, and nothing is set if either parent is missing.
                    Control baseControl = m_IDomainGrid.GetBaseControl();
                    if (baseControl != null && baseControl.Parent != null && baseControl.Parent.Parent != null)
                    {
                        var resourcesControl = (ResourcesControl)baseControl.Parent.Parent;
                        resourcesControl.SelectedDomainGridObject = SelectedGridObjects;
                    }
                }
                else
                {
                    Control baseControl = m_IDomainGrid.GetBaseControl();
                    if (baseControl != null && baseControl.Parent != null && baseControl.Parent.Parent != null)
                    {
                        var resourcesControl = (ResourcesControl)baseControl.Parent.Parent;
                        resourcesControl.SelectedDomainGridObject = null;
                    }
                }
            }
            else
            {
                Control baseControl = m_IDomainGrid.GetBaseControl();
                if (baseControl != null && baseControl.Parent != null && baseControl.Parent.Parent != null)
                {
                    var resourcesControl = (ResourcesControl)baseControl.Parent.Parent;
                    resourcesControl.SelectedDomainGridObject = null;
                }
            }
        }

        /// <summary>
        /// Maps fixed ids to fixed row positions, 0 for "MaxLoadMemory" and 3 for "UsedLoadMemory",
        /// and hands the context to the collection for "find"; any other id, a null id or a missing
        /// collection gives null.
        /// </summary>
        public override IDomainGridObject Lookup(object context, object id)
        {
            if ((id == null) || (ResourcesRootCollection == null))
            {
                return null;
            }

            IDomainGridObject ret = null;
            switch (id.ToString())
            {
                case "MaxLoadMemory":
                    ret = ResourcesRootCollection[0];
                    break;
                case "UsedLoadMemory":
                    ret = ResourcesRootCollection[3];
                    break;
                case "find":
                    ret = ResourcesRootCollection.Lookup(context);
                    break;
            }

            return ret;
        }

        public override IDomainGridObjectCollection GetRootItems(object context, string policy, IDomainGridObjectCollectionContext collContext)
        {
            if (context == null)
            {
                return null;
            }

            // A context that is not a FrameInformation sets FrameInformation to null, and the
            // method returns null.
            FrameInformation = context as FrameInformation;
            if (FrameInformation != null)
            {
                ICoreObject scope = FrameInformation.TargetProgram;
                if (scope != null && scope.IsDeleting == false && scope.IsDeleted == false)
                {
                    // The limits are loaded before the collection is built, so the Max* values are
                    // current once it exists; a false result, meaning no MDD, leaves them at -1
                    // and the grid is still built.
                    InitMaxMemoryData(scope);

                    if (collContext != null)
                    {
                        m_IDomainGrid = collContext.AssociatedDomainGrid as IDomainGrid;

                        var serviceProvider = m_IDomainGrid as IServiceProvider;
                        if (serviceProvider != null)
                        {
                            // Only a grid that is also a service provider supplies a
                            // LocalSelectionProvider; otherwise the previous value is kept.
                            LocalSelectionProvider = serviceProvider.GetService<ILocalSelectionProvider>();
                        }
                    }

                    ResourcesRootCollection = new ResourcesCollection(this, "All", WorkingContext) { Context = scope };
                    DomainGridObjectCollection = ResourcesRootCollection;
                    return ResourcesRootCollection;
                }
            }

            return null;
        }

        /// <summary>
        /// Like InitMaxMemoryData, this checks that target info and its MDD exist before
        /// reading them.
        /// </summary>
        public int GetMaxRetentiveValue(ICoreObject plc)
        {
            // Falls back to 0 when the PLC or its MDD is missing, where InitMaxMemoryData falls
            // back to -1.
            int maxRetentive = 0;
            if (plc != null)
            {
                ITargetInfoContainer targetInfo = IecplUtilities.GetTargetInfo(plc);
                IMDDService mdd = targetInfo != null ? targetInfo.MDD : null;
                if (mdd != null)
                {
                    maxRetentive = mdd.EditAttributes.GetMaxRetentive();
                }
            }
            return maxRetentive;
        }

        //Calculates only the retentive memory because of performance.
        public int GetUsedRetentiveMemory(ICoreObject plc)
        {
            int retentiveMemory = 0;
            if (plc != null)
            {
                // Overwrites the root collection and FrameInformation that GetRootItems set, so a
                // later Lookup works on this narrower collection.
                ResourcesRootCollection = new ResourcesCollection(this, "RetainMemoryOnly", WorkingContext) { Context = plc };

                FrameInformation = new FrameInformation(WorkingContext) { TargetProgram = plc };

                ResourcesRootCollection.ExecuteQuery();
                // UsedRetentiveMemory is read only after ExecuteQuery returns, and it is narrowed
                // from long to int.
                retentiveMemory = (int)UsedRetentiveMemory;
            }
            return retentiveMemory;
        }

        /// <summary>
        /// Returns Clear when the scope is null or has no MDD. Otherwise the result starts as
        /// OneMemoryOutOfRange and gains one flag per exceeded limit; if any flag was added,
        /// OneMemoryOutOfRange is removed again, so the bare OneMemoryOutOfRange value is what
        /// comes back when no limit is exceeded.
        /// </summary>
        public MemoryNotInRange CheckIfUsedMemoryInRange(ICoreObject scope)
        {
            if (scope == null)
            {
                return MemoryNotInRange.Clear;
            }

            if (InitMaxMemoryData(scope) == false)
            {
                return MemoryNotInRange.Clear;
            }

            MemoryNotInRange ret = MemoryNotInRange.OneMemoryOutOfRange;

            ResourcesRootCollection = new ResourcesCollection(this, "MemoryOnly", WorkingContext) { Context = scope };

            FrameInformation = new FrameInformation(WorkingContext) { TargetProgram = scope };

            ResourcesRootCollection.ExecuteQuery();

            // A limit of 0 or the -1 default turns its check off; e.g. 5,000 used against a
            // maximum of 4,096 sets LoadMemory, while against -1 it sets nothing.
            if ((UsedLoadMemory > MaxLoadMemoryValue) && (MaxLoadMemoryValue > 0))
            {
                ret |= MemoryNotInRange.LoadMemory;
            }
            // With separate memory, UsedWorkMemory is compared with the code-only maximum that
            // InitMaxMemoryData derived, and data memory with its own maximum.
            if (CanSeperateMemory)
            {
                if ((UsedWorkMemory > MaxWorkMemoryValue) && (MaxWorkMemoryValue > 0))
                {
                    ret |= MemoryNotInRange.CodeWorkMemory;
                }
                if ((UsedDataWorkMemory > MaxDataWorkMemoryValue) && (MaxDataWorkMemoryValue > 0))
                {
                    ret |= MemoryNotInRange.DataWorkMemory;
                }
            }
            else
            {
                if ((UsedWorkMemory > MaxWorkMemoryValue) && (MaxWorkMemoryValue > 0))
                {
                    ret |= MemoryNotInRange.WorkMemory;
                }
            }
            if ((UsedRetentiveMemory > MaxRetentiveMemoryValue) && (MaxRetentiveMemoryValue > 0))
            {
                ret |= MemoryNotInRange.RetentiveMemory;
            }

            if (ret != MemoryNotInRange.OneMemoryOutOfRange)
            {
                //remove the invalid flag
                ret &= ~MemoryNotInRange.OneMemoryOutOfRange;
            }
            return ret;
        }

        /// <summary>
        /// Clears only the usage totals and I/O counts; the Max* limits, CanSeperateMemory and
        /// LoadMemoryExpandable keep the values InitMaxMemoryData gave them.
        /// </summary>
        internal void ResetAllValues()
        {
            UsedLoadMemory = 0;
            UsedWorkMemory = 0;
            UsedDataWorkMemory = 0;
            UsedRetentiveMemory = 0;
            UsedSmcWeight = 0;
            UsedSmcExtWeight = 0;
            ConfiguredAIs = 0;
            ConfiguredAOs = 0;
            ConfiguredDIs = 0;
            ConfiguredDOs = 0;
            UsedAIs = 0;
            UsedAOs = 0;
            UsedDIs = 0;
            UsedDOs = 0;
        }

        /// <summary>
        /// Resets every limit to -1 and both flags to their defaults first, so a PLC without an MDD
        /// never keeps the previous PLC's limits; returns true only when an MDD was found.
        /// </summary>
        private bool InitMaxMemoryData(ICoreObject scope)
        {
            bool ret = false;
            MaxWorkMemoryValue = -1;
            MaxDataWorkMemoryValue = -1;
            MaxRetentiveMemoryValue = -1;
            MaxLoadMemoryValue = -1;
            MaxSmcWeightValue = -1;
            MaxSmcExtWeightValue = -1;
            CanSeperateMemory = false;
            LoadMemoryExpandable = true;

            ITargetInfoContainer targetInfo = IecplUtilities.GetTargetInfo(scope);
            IMDDService mdd = targetInfo != null ? targetInfo.MDD : null;
            if (mdd != null)
            {
                MaxRetentiveMemoryValue = mdd.EditAttributes.GetMaxRetentive();

                // A non-negative value from the load-memory combo box overrides the MDD's internal
                // load memory; the property value must be a boxed long for this cast to succeed.
                IPropertyAdapter pa = XRefUtilities.GetPropertyAdapterLoadMemoryComboBox(scope);
                if ((long)pa.PropertyValue >= 0)
                {
                    MaxLoadMemoryValue = (long)pa.PropertyValue;
                }
                else
                {
                    MaxLoadMemoryValue = mdd.DownloadAttributes.InternalLoadMemory;
                }

                MaxWorkMemoryValue = mdd.DownloadAttributes.WorkingMemory;

                if (mdd.DownloadAttributes.SeparateMemoryForCodeAndData)
                {
                    CanSeperateMemory = true;

                    MaxDataWorkMemoryValue = mdd.DownloadAttributes.MemoryForDataBlocksOnly;

                    // Example: a working memory of 1,000,000 and a data-only memory of 600,000
                    // leave a code maximum of 400,000; if either value is negative the total stays
                    // as read.
                    if ((MaxWorkMemoryValue >= 0) && (MaxDataWorkMemoryValue >= 0))
                    {
                        //calculate the maximum code size                            
                        MaxWorkMemoryValue -= MaxDataWorkMemoryValue;
                    }
                }
                LoadMemoryExpandable = !mdd.DownloadAttributes.LoadMemoryNotExpandable;

                // Without SMC technology attributes of this type, both SMC maxima stay at -1.
                IMDDPlusServiceTechSMC smcServiceTech = mdd.TechSMCAttributes as IMDDPlusServiceTechSMC;
                if (smcServiceTech != null)
                {
                    MaxSmcWeightValue = smcServiceTech.TfpSMCMaxWeight;
                    MaxSmcExtWeightValue = smcServiceTech.TfpSMCMaxExtWeight;
                }

                ret = true;
            }
            return ret;
        }
    }
}
