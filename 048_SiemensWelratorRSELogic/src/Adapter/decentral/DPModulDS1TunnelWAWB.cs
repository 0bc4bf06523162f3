/*
 * A DS1 tunnel variant that keeps its base's selection rule but uses a larger flat table, adding
 * ChannelErrors, ErrorCleared and Maintenance categories to Order and Associated. Because the base
 * members are private, this class redeclares the text list fields, helper methods, static tables
 * and IsGSD. Its constructor therefore reads the container ids a second time after the base
 * constructor has done so. IsDPV0 is inherited, so the DPV0 check still looks at the parent
 * DpSlave.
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
    /// Component-Class for 'DP-Modul DS1'-Tunnel in Extended channelerrormode with special messagebandings.
    /// </summary>
    internal class DPModulDS1TunnelWAWB : DPModulDS1Tunnel
    {
        #region Fields

        /// <summary>
        /// Separate from the base class's private field of the same name; this class's
        /// SupportedMessageTypes compares this copy with 3.
        /// </summary>
        int m_iContainerNormalTextListId;
        /// <summary>
        /// This class's own copy of the container's additional text list id, read by this class's
        /// IsGSD.
        /// </summary>
        int m_iAdditonalTextListId;

        #endregion

        #region private static supporting functions

        #region private static methods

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
            // The flat table for this variant has five bands: the first two match the base flat
            // table, and the others add channel errors, cleared errors and maintenance.
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                { MessageBandType.Order, AlarmCategoryTypeId.ProcessAsyncLvl3 }, 
                { MessageBandType.Associated, AlarmCategoryTypeId.DP_Module_DS1_Tunnel }, 
                { MessageBandType.ChannelErrors, AlarmCategoryTypeId.ModuleDpDS1Tunnel}, 
                { MessageBandType.ErrorCleared, AlarmCategoryTypeId.ModuleDpDS1TunnelErrorCleared}, 
                { MessageBandType.Maintenance, AlarmCategoryTypeId.AssemblyASiLinkMaint} 
            };
        }
        /// <summary>
        /// The GSD table has the same content as the base class's table but is a separate shared
        /// instance; the flat table is used only by this variant.
        /// </summary>
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesKanalSubModuleGSD = InternSupportedMessageTypesKanalSubModuleGSD();
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesKanalMessageModuleFlat = InternSupportedMessageTypesKanalMessageModuleFlat();  
        #endregion

        #region ctor

        public DPModulDS1TunnelWAWB(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
            // Repeats the base constructor's container queries to fill this class's own fields,
            // with the same -1 and 1 fallbacks when there is no container.
            this.m_iContainerNormalTextListId = this.GetNormalTextListId(container);
            this.m_iAdditonalTextListId = GetAdditonalTextListId(container);
        }

        #endregion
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
        #endregion

        /// <summary>
        /// Follows the same rule as the base IsGSD but reads this class's stored additional id.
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
        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            get 
            {
                IDictionary<MessageBandType, AlarmCategoryTypeId> result;
                // Follows the same rule as the base property, and only the flat result differs.
                // For example, a container with additional id -1 and normal id 1, under a non-DPV0
                // parent, yields the five-entry table.
                bool isDPV0 = this.IsDPV0();
                if( (IsGSD() == true)
                    || ((isDPV0 == true) && (m_iContainerNormalTextListId == 3)))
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
