/*
 * Head module of an ET 200eco PB slave. It reports zero channels and a one-entry message map that
 * sends Diagnostics to DEV_DIAGNOSTICS. It reports its container's PROFIBUS address as its own.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    public class Et200EcoPbHeadDnnModule : DnnModule
    {
        #region Private

        /// <summary>
        /// Built once by the static initializer and shared by every instance.
        /// </summary>
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();

        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            Dictionary<MessageBandType, AlarmCategoryTypeId> temp = new Dictionary<MessageBandType, AlarmCategoryTypeId>();
            temp.Add(MessageBandType.Diagnostics, AlarmCategoryTypeId.DEV_DIAGNOSTICS);
            return temp;
        }
        #endregion
        #region Constructors

        public Et200EcoPbHeadDnnModule(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
        }
        #endregion
        #region Interface
        /// <summary>
        /// Retrieves the number of channels
        /// </summary>
        /// <returns></returns>
        public override int GetChannelCount()
        {
            // Always zero, whatever modules the node contains.
            return 0;
        }

        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            get { return s_SupportedMessageTypes; }
        }

        /// <summary>
        /// Retrieves the profibus physical addres.
        /// </summary>
        /// <returns></returns>
        public override int GetProfibusAddress()
        {
            // Delegating keeps the head module and its container reporting the same PROFIBUS
            // address.
            return Container.GetProfibusAddress();
        }
        #endregion
    }
}
