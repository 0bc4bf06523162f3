/*
 * DP master submodule whose behavior changes when its node subtype marks it as sitting inside an
 * IE/PB link. The constructor reads the subtype once into a flag. For a link master, that flag
 * makes GetNormalTextListId return 6, makes SupportsDiagnostic return false and makes
 * IsIEPBLinkMaster return true. Otherwise the base results are used. The message-type map is one
 * shared, empty static dictionary.
 */
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using System.Collections.Generic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using System;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.RSE.Interfaces;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    public class DpMasterSubModul : DpMaster
    {
        #region Fields

        /// <summary>
        /// Set only in the constructor, so a subtype change after construction is not picked up.
        /// </summary>
        private bool m_xIsInsideIEPBLink;
        #endregion

        #region Constructors

        public DpMasterSubModul(AdapterType adapterType, Siemens.Welrator.Rse.Interfaces.Adapter.IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
            #region Parameter Verification
            // These checks run after the base constructor has already received the arguments.
            if (null == container)
            {
                throw new ArgumentNullException("container");
            };
            if (null == nodeBaseInfo)
            {
                throw new ArgumentNullException("nodeBaseInfo");
            }
            #endregion
            m_xIsInsideIEPBLink = false;

            // A null subtype leaves the flag false, so the submodule behaves as a plain DP master.
            if (null != nodeBaseInfo.Subtype)
            {
                if (true == nodeBaseInfo.Subtype.IePbLink)
                {
                    m_xIsInsideIEPBLink = true;
                };
            };
        }
        #endregion

        #region Private

        /// <summary>
        /// The map is empty, so no message band type is mapped to an alarm category for this
        /// submodule.
        /// </summary>
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();

        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            Dictionary<MessageBandType, AlarmCategoryTypeId> temp = new Dictionary<MessageBandType, AlarmCategoryTypeId>();

            return temp;
        }
        #endregion

        #region Interface
        /// <summary>
        /// Gets the ClassicLinkInterface attribute.
        /// </summary>
        public override CLinkInfos ClassicLinkInterfaces
        {
            // Always ClassicLinkOnly, whatever the node data says.
            get { return CLinkInfos.ClassicLinkOnly; }
        }

        /// <summary>
        /// GetNormalTextListId; inside an IE/PB link the text list 6 is used.
        /// </summary>
        /// <returns></returns>
        public override int GetNormalTextListId()
        {
            // The base text list id is kept unless the submodule sits inside an IE/PB link.
            int nRetVal = base.GetNormalTextListId();
            if (true == m_xIsInsideIEPBLink)
            {
                nRetVal = 6;
            };
            return nRetVal;
        }

        public override bool SupportsDiagnostic()
        {
            // Inside an IE/PB link, diagnostics are switched off even when the base reports
            // support.
            bool xRetVal = base.SupportsDiagnostic();
            if (true == m_xIsInsideIEPBLink)
            {
                xRetVal = false;
            };
            return xRetVal;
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
            // -1 is returned when ComponentInfo or its NodeBase is missing.
            int address = -1;
            if ((null != ComponentInfo) && (null != ComponentInfo.NodeBase))
            {
                address = ComponentInfo.NodeBase.PBPhysicalAddress;
            }
            return address;
        }

        public override bool IsDPMaster()
        {
            return base.IsDPMaster();
        }

        public override bool IsIEPBLinkMaster()
        {
            // Returns the flag cached in the constructor.
            return m_xIsInsideIEPBLink;
        }

        #endregion
    }
}
