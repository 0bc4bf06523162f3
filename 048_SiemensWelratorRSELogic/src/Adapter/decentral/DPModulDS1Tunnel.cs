/*
 * Represents a DP module DS1 tunnel whose alarm message types depend on its GSD and DPV0 status.
 * The constructor copies the container module's normal and additional text list ids once, using 1
 * and -1 when there is no container. SupportedMessageTypes then chooses between two shared static
 * tables. It takes the GSD table when IsGSD finds a non-negative additional text list id, or when
 * the parent DpSlave reports DPV0 and the container's normal list id is 3; otherwise it takes the
 * flat table. Both tables map Order to the same category and differ only in the Associated
 * category.
 */
namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    using Siemens.Welrator.RSE.Interfaces.Adapter;
    using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
    using Siemens.Welrator.Rse.Interfaces.StlStructures;
    using Siemens.Welrator.Rse.Logic.Adapter;
    using System;
    using Siemens.Welrator.Rse;
    using System.Collections.Generic;
    using Siemens.Welrator.Rse.Interfaces.Adapter;
    using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;

    /// <summary>
    /// Component-Class for the 'DP-Modul DS1'-Tunnel.
    /// </summary>
    internal class DPModulDS1Tunnel : DnnModule
    {
        #region Fields

        /// <summary>
        /// The container's normal text list id, captured at construction; SupportedMessageTypes
        /// compares it with 3 when choosing the message table.
        /// </summary>
        int m_iContainerNormalTextListId;
        /// <summary>
        /// The container's additional text list id, or -1 without a container; a non-negative value
        /// makes IsGSD true.
        /// </summary>
        int m_iAdditonalTextListId;

        #endregion

        #region static methods

        /// <summary>
        /// Helps to initialize the static member: s_SupportedMessageTypesKanalSubModuleGSD.
        /// </summary>
        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesKanalSubModuleGSD()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                { MessageBandType.Order, AlarmCategoryTypeId.ProcessAsyncLvl3 }, 
                { MessageBandType.Associated, AlarmCategoryTypeId.DiagnosticAsyncGeneric }
            };
        }

        /// <summary>
        /// Helps to initialize the static member: s_SupportedMessageTypesKanalMessageModuleFlat.
        /// </summary>
        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesKanalMessageModuleFlat()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                { MessageBandType.Order, AlarmCategoryTypeId.ProcessAsyncLvl3 }, 
                { MessageBandType.Associated, AlarmCategoryTypeId.DP_Module_DS1_Tunnel }
            };
        }

        /// <summary>
        /// These shared static tables are returned by reference from SupportedMessageTypes, so
        /// every instance hands out the same two dictionaries.
        /// </summary>
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesKanalSubModuleGSD = InternSupportedMessageTypesKanalSubModuleGSD();
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesKanalMessageModuleFlat = InternSupportedMessageTypesKanalMessageModuleFlat();

        #endregion

        #region ctor

        public DPModulDS1Tunnel(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
            // Both ids are read once here, and later table choices use these stored values rather
            // than asking the container again.
            this.m_iContainerNormalTextListId = this.GetNormalTextListId(container);
            this.m_iAdditonalTextListId = GetAdditonalTextListId(container);
        }

        #endregion
        /// <summary>
        /// Returns -1 when there is no container, and IsGSD treats -1 as no GSD.
        /// </summary>
        private int GetAdditonalTextListId(IModuleContainer container)
        {
            // irgendeine GSD
            int result;
            if (container != null)
            {
                result = container.GetAdditonalTextListId();
            }
            else
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Falls back to 1 without a container, which never matches the 3 that
        /// SupportedMessageTypes tests for.
        /// </summary>
        private int GetNormalTextListId(IModuleContainer container) 
        {
            // irgendeine GSD
            int result;

            if (container != null)
            {
                result = container.GetNormalTextListId();
            }
            else
            {
                result = 1;
            }
            return result;
        }        

        /// <summary>
        /// Function to decide whether a chanerrormsg (instance) of 
        /// this DS1 is displayed in a flat manner, or not.
        /// </summary>
        /// <returns> true = YES, (display is flat) false = NOT. Return false to display in a nested manner.
        /// </returns> 
        public override bool IsSDiagPNIOChannelErrorsFlat()
        {
            // YES, but with respect to container-function
            return true;
        }

        /// <summary>
        /// True if either the component's own additional text list id (from the parameterless
        /// overload) or the stored container id is non-negative. For example, an own id of -1 and a
        /// container id of 0 gives true.
        /// </summary>
        private bool IsGSD()
        {
            bool result = false;
            // First: try Objekteigenschaft GSD
            int iGSD = GetAdditonalTextListId();
            
            // if no success try the container.
            if ((this.m_iAdditonalTextListId >= 0) || (iGSD >= 0))
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Defaults to true. Only when the parent node's associated component is a DpSlave is the
        /// answer taken from that slave's IsDPV0, so a module without a DpSlave parent counts as
        /// DPV0.
        /// </summary>
        public bool IsDPV0()
        {
            bool result = true;

            DpSlave dpMaster = null;
            if (null != ComponentInfo)
            {
                INodeBaseInfo parent = ComponentInfo.Parent;
                if (null != parent)
                {
                    dpMaster = parent.AssociatedComponent as DpSlave;
                }
            }

            if (dpMaster != null)
            {
                result = dpMaster.IsDPV0();
            }
            return result;
        }
        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            get 
            {
                IDictionary<MessageBandType, AlarmCategoryTypeId> result;
                // IsDPV0 and IsGSD are evaluated on every access. For example, with IsGSD false
                // and a parent that reports DPV0, a container list id of 3 selects the GSD table,
                // while a container id of 1 selects the flat table.
                bool isDPV0 = this.IsDPV0();
                // 2 standard cases
                if((IsGSD() == true) || ((isDPV0 == true) && (m_iContainerNormalTextListId == 3)))
                {
                     result = s_SupportedMessageTypesKanalSubModuleGSD;
                }
                else
                {
                    result = s_SupportedMessageTypesKanalMessageModuleFlat;
                }
                return result;
            }
        }
    }
}
