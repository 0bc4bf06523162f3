/*
 * Adapts a DP master module whose address and IO system depend on how many child master systems
 * its component info has. Exactly one child makes it report its own DnnId with input addressing
 * and that child's system id. No children falls back to the base behaviour, and more than one
 * throws. A flag computed once in the constructor controls diagnostic support, no subcomponents
 * are accepted and no message types are declared.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.Rse.Logic.Hardware;
using Siemens.Welrator.RSE.Interfaces.Adapter;

namespace Siemens.Welrator.RSE.Logic.Adapter.central
{
    /// <summary>
    /// DNN-Module für die CP-MPI-Baugruppen in der S7-300-Station (DNNID 2331).
    /// DNN-Module für die CP-PB-Baugruppen in der S7-300-Station (DNNID 2325).
    /// </summary>
    public class CentralCPMasterPB : DpMaster
    {
        /// <summary>
        /// Set once in the constructor from the node info by HWCheck; when true, SupportsDiagnostic
        /// returns false.
        /// </summary>
        private bool m_Is300erCP;

        #region Constructors

        public CentralCPMasterPB(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, System.IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
            // Runs only after the base constructor has already been given the container.
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            m_Is300erCP = HWCheck.CentralCPMasterPBIs300erCP(nodeBaseInfo);
        }

        #endregion

        #region Overrides of BaseModule

        public override ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
        {
            // Child count selects the case: one child gives DnnId with Inputs, zero delegates to
            // the base, two or more reach the exception.
            if (ComponentInfo.Children.Count == 1)
            {
                return new ComponentInfoBaseGetAddressReturnValue(DnnId, AddressType.Inputs);
            }
            if (ComponentInfo.Children.Count == 0)
            {
                return base.GetAddressInfo();
            }
            throw new Siemens.Welrator.Rse.Interfaces.Exceptions.RseException("More than one Mastersystem. This is unexpected.");
        }

        public override bool SupportsDiagnostic()
        {
            return (!m_Is300erCP);
        }

        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            get
            {
                // A new empty dictionary on every read, so no message band type is mapped to an
                // alarm category.
                return new Dictionary<MessageBandType, AlarmCategoryTypeId>();
            }
        }

        #endregion

        #region Overrides of Component

        public override int GetConnectedIoSystemId(bool redundant)
        {
            // Stays -1 for zero or several children, or when the single child has no associated
            // component.
            int result = -1;

            if (ComponentInfo.Children.Count == 1)
            {
                IComponent ioSystem = ComponentInfo.Children[0].AssociatedComponent;
                if (ioSystem != null)
                {
                    result = ioSystem.GetSystemId(redundant);
                }
            }
            return result;
        }

        #endregion

        #region Overrides of Component

        public override bool IsValidSubComponent(INodeBaseInfo componentInfo)
        {
            // Always false, so no child node is taken over as a subcomponent.
            return false;
        }

        public override bool Is400erCP()
        {
            // A null Subtype yields false before ToString is reached; otherwise the subtype text
            // must start with the given prefix, compared culture-invariantly.
            return ((ComponentInfo.Subtype != null) && StartsWithInvariantCulture(ComponentInfo.Subtype.ToString(), "S7400"));
        }
        #endregion
    }
}
