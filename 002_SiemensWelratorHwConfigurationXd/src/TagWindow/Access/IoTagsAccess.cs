/*
 * Supplies tag window data: it gathers the IO channels of one or several modules into a browsable
 * collection, and it collects a CPU's clock and system memory tags. The IO channel factory and the
 * tag service are both reached through the working context stored by Attach, so Attach must run
 * before the access methods, and Detach clears that context. The channel methods report missing
 * input by returning null, while the CPU tag method returns an empty list.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Browsing.IoChannels;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.Access
{
    /// <summary>
    /// Provides access to IO Tags via the IDlc interface.
    /// </summary>
    internal class IoTagsAccess : IIoTagsAccess, IDlc
    {
        /// <summary>
        /// Every factory and tag service lookup goes through this field, so the instance must be
        /// attached before use.
        /// </summary>
        private IWorkingContext _workingcontext;

        /// <summary>
        /// Gets all IO Tags from a device module.
        /// </summary>
        /// <param name="coreObject">The core object of the device module</param>
        /// <returns>Returns a browsable collection of IO Tags</returns>
        public IBrowsableCollection GetIoChannelsOfSignalModule(ICoreObject coreObject)
        {
            // A null module gives null rather than an empty collection, so callers must handle
            // null.
            if (coreObject == null)
            {
                return null;
            }
            List<ICoreObject> coreObjs = UserTagHelper.GetAllSubCoreObjectsHavingAddressObjects(coreObject);

            // A module without sub objects that carry address objects yields null.
            if (coreObjs == null || coreObjs.Count == 0)
            {
                return null;
            }
            //remove the core objects having SharedIoAssignment attribute as Shared
            coreObjs.RemoveAll((item) => TagUtility.GetSharedIoAssignment(item) == BusinessLogic.Constants.AttributeValues.SharedIoAssignment.Shared);
            // This is a direct cast, so a null load result returns null below. The RemoveAll above
            // is not followed by a count check, so an empty list can still reach the factory.
            IIoChannelsFactory factory = (IIoChannelsFactory)this._workingcontext.DlcManager.Load(IoChannelConstants.FactoryDlc);
            if (factory == null)
            {
                return null;
            }
            return factory.CreateIoChannelCollection(coreObjs, null, factory.CreateIoChannelPropertiesStrategy(), true);
        }

        /// <summary>
        /// Gets all IO Tags from multiple device modules.
        /// </summary>
        /// <param name="modules">The list of core objects of the device modules</param>
        /// <returns>Returns a browsable collection of IO Tags</returns>
        public IBrowsableCollection GetIoChannelsOfSignalModules(ICoreObjectCollection modules)
        {
            if (modules == null || modules.Count == 0)
            {
                return null;
            }
            List<ICoreObject> coreObjs = new List<ICoreObject>();
            for (int index = 0; index < modules.Count; index++)
            {
                ICoreObject module = modules[index];
                // Skips null entries and node data objects, so only hardware modules contribute
                // sub objects.
                if (module != null && !module.IsTypeOf(Model.NodeData.FullName))
                {
                    coreObjs.AddRange(UserTagHelper.GetAllSubCoreObjectsHavingAddressObjects(module));
                }
            }

            // The emptiness check runs only after all modules are combined, so modules without
            // address objects simply add nothing.
            if (coreObjs.Count == 0)
            {
                return null;
            }

            //remove the core objects having SharedIoAssignment attribute as Shared
            coreObjs.RemoveAll((item) => TagUtility.GetSharedIoAssignment(item) == BusinessLogic.Constants.AttributeValues.SharedIoAssignment.Shared);
            IIoChannelsFactory factory = (IIoChannelsFactory)this._workingcontext.DlcManager.Load(IoChannelConstants.FactoryDlc);
            if (factory == null)
            {
                return null;
            }
            return factory.CreateIoChannelCollection(coreObjs, null, factory.CreateIoChannelPropertiesStrategy(), true);
        }

        /// <summary>
        /// Gets the cpu CLocks and System tags.
        /// </summary>
        /// <param name="cpu">The core object of CPU</param>
        /// <param name="cpuSubCoreObjects">The list of core objects of CPU</param>
        /// <returns>Returns a list of CLock and System tags</returns>
        public IList<IBLTag> GetCpuClockandSystemMemoryTags(ICoreObject cpu, ICoreObjectCollection cpuSubCoreObjects)
        {
            // Creating the list first means every early exit returns an empty list, never null.
            List<IBLTag> tags = new List<IBLTag>();

            if (cpu == null || cpuSubCoreObjects == null || cpuSubCoreObjects.Count == 0)
            {
                return tags;
            }

            IConfigBase configObject = cpu.GetConfigObject();

            if (UserTagHelper.IsSystemOrClockMemoryBitEnabled(configObject, cpuSubCoreObjects, UserTagHelper.GetCpuClockMemoryAttribute(cpu)))
            {
                // Plus CPUs read the clock byte offset from ClockFlags_Local, and other CPUs read
                // it from FlagByte; both cover 8 bits.
                if (UserTagHelper.IsPlusCPU(cpu))
                {
                    tags.AddRange(this.FindCpuTags(configObject, "ClockFlags_Local", 8));
                }
                else
                {
                    tags.AddRange(this.FindCpuTags(configObject, "FlagByte", 8));
                }
            }

            // System memory is added only for plus CPUs, with 4 bits, and it follows the clock
            // tags. The result order is clock byte, clock bits, system byte, system bits.
            if (UserTagHelper.IsPlusCPU(cpu) && UserTagHelper.IsSystemOrClockMemoryBitEnabled(configObject, cpuSubCoreObjects, "UseSystemFlags"))
            {
                tags.AddRange(this.FindCpuTags(configObject, "SystemFlags_Local", 4));
            }

            return tags;
        }

        /// <summary>
        /// Returns the byte tag followed by the bit tags for the memory byte whose offset is stored
        /// in the memoryType attribute. It looks first on the CPU and then on its linked hardware
        /// elements.
        /// </summary>
        private IList<IBLTag> FindCpuTags(IConfigBase cpuConfigObject, string memoryType, int numberOfBits)
        {
            IList<IBLTag> tags = new List<IBLTag>();
            ITagService tagService = UserTagHelper.GetTagService(this._workingcontext);

            if (tagService == null)
            {
                return tags;
            }

            // All memory-range tags of the CPU are fetched once, and the address matching below
            // filters this list in memory.
            IList availableTagsList = tagService.FindEamtzTagsByAddressRange(cpuConfigObject.CoreObject, SimaticAddressRange.Memory, false);

            AttributeAccessCode accessCode = new AttributeAccessCode();

            // A missing attribute yields the default 0, so accessCode, not the value, tells
            // whether the read worked.
            uint memoryByteOffset = ((IConfigObject)cpuConfigObject).AttributeAccess.GetAnyAttribute<uint>(memoryType, accessCode.GetNew(), 0);

            if (!accessCode.IsOkay)
            {
                // Fallback: the first linked hardware element whose read succeeds supplies the
                // offset, and the loop stops there.
                using (ICoreObjectCollection cpuHWObjects = cpuConfigObject.CoreObject.GetLinkedObjects(
                    HWObjectData.Elements,
                    GetLinkedObjectsFlags.AnyInstance))
                {
                    if (cpuHWObjects == null)
                    {
                        return tags;
                    }

                    foreach (ICoreObject cpuHWObject in cpuHWObjects)
                    {
                        IConfigObject hwConfigObject = (IConfigObject)TagUtility.GetConfigObjectFromCoreObject(cpuHWObject);

                        memoryByteOffset = hwConfigObject.AttributeAccess.GetAnyAttribute<uint>(memoryType, accessCode.GetNew(), 0);

                        if (accessCode.IsOkay)
                        {
                            break;
                        }
                    }
                }
            }

            // If neither the CPU nor any element holds the attribute, no tags are returned.
            if (accessCode.IsOkay)
            {
                IList<IBLTag> blTags = availableTagsList.OfType<IBLTag>().ToList();

                // For example, offset 100 gives "%MB100" for the byte, and the loop below then
                // looks for "%M100.0" through "%M100.7" when numberOfBits is 8.
                string memoryByteAddress = string.Format("%MB{0}", memoryByteOffset);

                IEnumerable<IBLTag> memoryByteTags = blTags.Where(tag => tag.LogicalAddress == memoryByteAddress).Select(tag => tag);

                if (memoryByteTags.Count() > 0)
                {
                    // If several tags share the address, only the first is taken.
                    IBLTag memoryTag = memoryByteTags.First();

                    tags.Add(memoryTag);
                }

                for (int currentIndex = 0; currentIndex < numberOfBits; ++currentIndex)
                {
                    string address = string.Format("%M{0}.{1}", memoryByteOffset, currentIndex);

                    IEnumerable<IBLTag> memoryTags = blTags.Where(tag => tag.LogicalAddress == address).Select(tag => tag);

                    if (memoryTags.Count() == 0)
                    {
                        // Missing bit tags are skipped, so the result can hold fewer than
                        // numberOfBits + 1 entries.
                        continue;
                    }

                    IBLTag memoryTag = memoryTags.First();

                    tags.Add(memoryTag);
                }
            }

            return tags;
        }

        public bool Attach(IWorkingContext workingContext)
        {
            this._workingcontext = workingContext;
            return true;
        }

        public IDlc Clone(IWorkingContext workingContext)
        {
            // The clone is not attached, because the given working context is not stored; Attach
            // must be called on it before use.
            return new IoTagsAccess();
        }

        public void Detach()
        {
            this._workingcontext = null;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public PreDetachResults CanUnload
        {
            // Always reports the default value of PreDetachResults.
            get { return default(PreDetachResults); }
        }

        public string ClassName
        {
            get { return this.GetType().FullName; }
        }

        public IWorkingContext WorkingContext
        {
            // This property is null until Attach runs and again after Detach.
            get { return this._workingcontext; }
        }
    }
}
