using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProcessEvent
{
    internal class ProcessEventService : ConfigServiceBase<ProcessEventService>
    {
        #region Public Methods

        /// <summary>
        /// When a module is exchanged, cleanup is deferred to exchange step 6002 so it runs after
        /// the submodules exist. A non-module target is cleaned immediately.
        /// </summary>
        public override void OnExchangeInit(IConfigObject configObject, string tag, IActionManager exchangeManager, IExchangeActionData exchangeData)
        {
            base.OnExchangeInit(configObject, tag, exchangeManager, exchangeData);
            IActionDataItem item = exchangeData.GetFirstItem(exchangeData.CurrentObject, ActionObjectRoles.Target);
            if (item != null)
            {
                if (DeviceItemType.IsModule(item.Target.CoreObject))
                {
                    AttributeAccessCode code = new AttributeAccessCode();
                    bool isProcessEventSupported = (bool) item.Target.AttributeAccess.GetAnyAttribute<bool>("CheckSubModule", code, false);
                    // Registration happens only if the attribute read succeeded and returned true;
                    // a failed read counts as false and nothing is registered.
                    if (code.IsOkay && isProcessEventSupported)
                    {
                        exchangeManager.RegisterForStep(6002, ProcessEventServiceHelper.OnExchangeFinalize);
                    }
                    // This return keeps a module target from also going through
                    // HandleProcessEvents.
                    return;
                }
                ProcessEventServiceHelper.HandleProcessEvents(item.Target);
            }
        }

        public override void DoMethod(IConfigObject configObject, string tag, IMethodData methodData, int stepNumber)
        {
            // The name match is exact and case-sensitive; any other method name is ignored.
            if (methodData.Name.Equals("RemoveProcessEvent"))
            {
                ProcessEventServiceHelper.GenericRemoveProcessEvent(configObject, methodData);
            }
        }

        #endregion
    }

    internal class ProcessEventServiceHelper
    {
        #region Public Methods

        public static void GenericRemoveProcessEvent(IConfigObject configObject, IMethodData methodData)
        {
            //HWCN-60481
            object rptoff = (object) methodData.Arguments["RidPrefix"];
            // A missing RidPrefix leaves the prefix at 0, which DeleteProcessEvent treats as
            // "delete every process event".
            uint ridprefix = 0;
            if (rptoff != null)
            {
                ridprefix = Convert.ToUInt32(rptoff);
            }
            methodData.ReturnValue = DeleteProcessEvent(ridprefix, configObject);
        }

        /// <summary>
        /// This method is for deleting process event based first 2 byte of RID supplied by IConfigObject
        /// Default behavior is to delete all process event
        /// </summary>
        public static bool DeleteProcessEvent(uint ridprefix, IConfigObject source)
        {
            // All matching events are collected into one action and deleted in a single Execute
            // call.
            var deleteActionData = source.ConfigObject.HwcnBasicsFacade.CreateActionData();
            deleteActionData.Init(source.ConfigObject.HwcnBasicsFacade.FeedbackService.DefaultContext);
            var deleteActionManager = source.ConfigObject.HwcnBasicsFacade.CreateDeleteActionManager();
            IConfigObjectCollection processEvents = source.LinkAccess.GetLinkedObjects(DeviceItemData.ProcessEvents.Id, null); //HWCN-60481 - remove all process events
            foreach (IConfigBase processEvent in processEvents)
            {
                // The prefix is the upper 16 bits of the RID; for example, RID 0x00030005 gives
                // prefix 3.
                UInt32 ridprefixOfCurrentProcEvent = (processEvent.CoreObject.GetAttributeSet(typeof(IProcessEventAttributes)) as IProcessEventAttributes).RID >> 16;
                //HWCN-60481
                if ((ridprefix == ridprefixOfCurrentProcEvent) || //if selected process event is same to process event of slot 
                    (ridprefix == 0))                             // or select all process events
                {
                    deleteActionData.AddObject(processEvent.CoreObject);
                    // The linked HwProcessEvent description is deleted directly and is not added
                    // to the action, so it is removed even if the action later fails.
                    var procEventDesc = processEvent.CoreObject.GetLinkedObject(HwProcessEvent.ConstantTag);
                    procEventDesc?.Delete();
                }
            }
            // The result is true only when the delete action succeeds, including when nothing
            // matched.
            return deleteActionManager.Execute(deleteActionData);
        }
        /// <summary>
        /// HWCN-38781
        /// This method is used to delete all ProcessEvents which does not support the GeneratePEv functionality
        /// </summary> 
        public static void OnExchangeFinalize(int stepno, IActionData data)
        {
            // The collection includes every submodule at every depth below the current object, not
            // just direct children.
            IConfigObjectCollection subModule = GetAllSubmodules(data.CurrentObject);

            foreach (IConfigBase modules in subModule)
            {
                // A failed read counts as false, so that submodule keeps only the events that fit
                // within its channels.
                bool isProcessEventNotSupported = (bool) modules.AttributeAccess.GetAnyAttribute<bool>("IsProcessEventNotSupported", new AttributeAccessCode(), false);

                // Remove all PE(ProcessEvent) if not supported by the submodule, otherwise those beyond its last channel.
                DeleteProcessEvent(modules, isProcessEventNotSupported);
            }

        }

        /// <summary>
        /// HWCN-38781
        /// This method is used to remove the ProcessEvent based on condition.
        /// </summary>
        public static void HandleProcessEvents(IConfigBase target)
        {
            // Any target that is not a submodule is left untouched.
            if (DeviceItemType.IsSubModule(target.CoreObject))
            {
                bool isProcessEventNotSupported = (bool) target.AttributeAccess.GetAnyAttribute<bool>("IsProcessEventNotSupported", new AttributeAccessCode(), false);

                // Remove all PE(ProcessEvent) if not supported by the submodule, otherwise those beyond its last channel.
                DeleteProcessEvent(target, isProcessEventNotSupported);
            }
        }

        #endregion Public Methods

        #region Non Public Methods

        /// <summary>
        /// Deleting all the process events if allProcessEvents is true, otherwise only those beyond the last channel
        /// </summary>
        private static void DeleteProcessEvent(IConfigBase source, bool allProcessEvents)
        {
            var deleteActionData = source.ConfigObject.HwcnBasicsFacade.CreateActionData();
            deleteActionData.Init(source.ConfigObject.HwcnBasicsFacade.FeedbackService.DefaultContext);
            var deleteActionManager = source.ConfigObject.HwcnBasicsFacade.CreateDeleteActionManager();
            var linkAccess = source.LinkAccess;
            IConfigObjectCollection processEvents = linkAccess.GetLinkedObjects(DeviceItemData.ProcessEvents.Id, null);

            if (allProcessEvents)
            {
                DeleteProcessEvent(processEvents, deleteActionData, deleteActionManager);
                return;
            }

            AttributeAccessCode code = new AttributeAccessCode();
            IArrayAccess<uint> channelsArray = (IArrayAccess<uint>)source.AttributeAccess.GetArrayAttribute<uint>("ChannelNumber", code, null);

            // If the channel list cannot be read, nothing is deleted, including out-of-range
            // events.
            if (code.IsOkay == false || channelsArray == null) return;

            uint maxChannelNumber = 99;
            // The last array entry is taken as the highest channel, which assumes the list is in
            // ascending order. If TryGetValue fails (for example on an empty array, index -1), the
            // out parameter is overwritten, so the preset 99 is not what gets used.
            channelsArray.TryGetValue((int)channelsArray.Length - 1, out maxChannelNumber);

            //Delete all the Processevent which are not supported
            DeleteProcessEvent(processEvents, deleteActionData, deleteActionManager, (int)maxChannelNumber);
        }

        /// <summary>
        /// Deleting all the Process events.
        /// </summary>
        private static void DeleteProcessEvent(IConfigObjectCollection processEvents, IActionData deleteActionData, IActionManager deleteActionManager)
        {
            foreach (IConfigBase processEvent in processEvents)
            {
                deleteActionData.AddObject(processEvent.CoreObject);
                var procEventDesc = processEvent.CoreObject.GetLinkedObject(HwProcessEvent.ConstantTag);
                procEventDesc?.Delete();
            }
            // The action is executed even when no object was added, and its return code is
            // ignored.
            deleteActionManager.Execute(deleteActionData);
        }

        /// <summary>
        /// Deleting the Process events only if it is greater then MaxChannelNumber.
        /// </summary>
        private static void DeleteProcessEvent(IConfigObjectCollection processEvents, IActionData deleteActionData, IActionManager deleteActionManager, int maxChannelNumber)
        {
            foreach (IConfigBase processEvent in processEvents)
            {
                AttributeAccessCode code = new AttributeAccessCode();
                // Events whose channel cannot be read are never deleted, because code.IsOkay is
                // checked before the comparison.
                var channelNumber = (uint) processEvent.AttributeAccess.GetAnyAttribute<uint>("ChannelNumber", code, 99);

                // An event is deleted only if its channel is strictly greater than the maximum;
                // for example, with max 7, channel 7 stays and channel 8 goes.
                if (code.IsOkay && (channelNumber) > maxChannelNumber)
                {
                    deleteActionData.AddObject(processEvent.CoreObject);
                    var procEventDesc = processEvent.CoreObject.GetLinkedObject(HwProcessEvent.ConstantTag);
                    procEventDesc?.Delete();
                }
            }
            deleteActionManager.Execute(deleteActionData);
        }

        private static IConfigObjectCollection GetAllSubmodules(IConfigBase configObject)
        {
            // The collection returned here is grown with AddRange while it is being enumerated.
            var submodules = NavigationUtilities.GetSubModules(configObject.ConfigObject);
            if (submodules.Count > 0)
            {
                foreach (IConfigBase submodule in submodules)
                {
                    submodules.AddRange(GetAllSubmodules(submodule));
                }
            }
            return submodules;
        }
        #endregion Non Public Methods
    }
}
