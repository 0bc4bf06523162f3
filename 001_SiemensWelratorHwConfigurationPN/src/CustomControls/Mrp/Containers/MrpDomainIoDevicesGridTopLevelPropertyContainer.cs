/*
 * Builds a table-style property container that lists the participants returned for a source object
 * (the MRP instance, per the constructor's documentation) as one child row container each. The
 * constructor checks the subnet, applies the custom table style and, only when a source is given,
 * creates a business-logic wrapper from the subnet's config object and loads the rows. All rows
 * share one label dictionary and the same wrapper. Disposal clears the wrapper, disposes any
 * adapter values that implement IDisposable and removes those adapters, and only then calls the
 * base disposal.
 */
using Common = Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Common;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.CommonInterface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Containers
{
    /// <summary>
    /// Property Container for the MRP IO Devices grid on the master TopLevel row.
    /// </summary>
    class MrpDomainIoDevicesGridTopLevelPropertyContainer : Common.PnIoCommonCommandBaseContainer
    {
        /// <summary>
        /// Set only when a source is passed to the constructor; it stays null otherwise and is
        /// cleared again on Dispose.
        /// </summary>
        private DomainRingParticipantsGridBLWrapper m_BLWrapper;
        private ICoreObject m_Source;

        /// <summary>
        /// Constructor of the property container
        /// </summary>
        /// <param name="subnet">PN/IE subnet</param>
        /// <param name="source">instance that is associated to the row shown (i.e. MRP instance)</param>
        public MrpDomainIoDevicesGridTopLevelPropertyContainer(ICoreObject subnet, ICoreObject source)
            : base(subnet)
        {
            // The base constructor has already received the subnet by the time this check runs.
            if (subnet == null)
            {
                throw new ArgumentNullException("subnet");
            }

            AddStyle(HwcnCommonCommandStyles.CustomTable);

            // With a null source the container keeps its table style but gets no rows, and both
            // fields stay null.
            if (source != null)
            {
                m_BLWrapper = new DomainRingParticipantsGridBLWrapper(subnet.GetConfigObject());
                m_Source = source;

                //load properties
                LoadProperties();
            }
        }

        /// <summary>
        /// Each key is also used as the resource id of its label, and every row receives this same
        /// dictionary instance.
        /// </summary>
        private Dictionary<string, MultiLanguageString> LoadLabels()
        {
            return new Dictionary<string, MultiLanguageString>
                {
                    { "Heading_Station_DeviceNames" , new MultiLanguageString("Heading_Station_DeviceNames") },
                    { "Heading_MrpInstance", new MultiLanguageString("Heading_MrpInstance") },
                    { "Heading_MrpRingport1", new MultiLanguageString("Heading_MrpRingport1") },
                    { "Heading_MrpRingport2", new MultiLanguageString("Heading_MrpRingport2") },
                    { "Heading_MrpRole", new MultiLanguageString("Heading_MrpRole") },                    
                    { "Heading_MrpDomain" , new MultiLanguageString("Heading_MrpDomain") }
                };
        }


        private void LoadProperties()
        {
            IDictionary<string, MultiLanguageString> labels = LoadLabels();

            List<DomainRingParticipantsGridBLWrapper.DomainRingParticipantsGridData> ioDevices;
            // Rows are created in the order the wrapper returns the participants for the source's
            // config object.
            ioDevices = m_BLWrapper.GetIoSystemParticipantsData(m_Source.GetConfigObject());

            for (int i = 0; i < ioDevices.Count; i++)
            {
                DomainRingParticipantsGridBLWrapper.DomainRingParticipantsGridData rowItem = ioDevices[i];
                ParticipantsGridPropertyContainer row = new ParticipantsGridPropertyContainer(this,
                                                                                           m_BLWrapper,
                                                                                           rowItem,
                                                                                           rowItem.InterfaceSubmodule.CoreObject,
                                                                                           labels);
                // The loop index makes each child name unique, so the third participant is added
                // as "Row2", associated with its interface submodule's core object.
                AddPropertyContainer(row, "Row" + i.ToString(), rowItem.InterfaceSubmodule.CoreObject);
            }
        }

        /// <summary>
        /// Dispose all adapters that have already been created
        /// </summary>
        private void RemoveAllAdapter()
        {
            // The names are copied to a list first, so removing adapters inside the loop does not
            // change the collection being iterated.
            IList<String> propAdaptorNames = PropertyAdapterNames.ToList();
            if (propAdaptorNames != null)
            {
                foreach (string propAdptorName in propAdaptorNames)
                {
                    // Every name is cast to IPropertyAdapter, and values that are not IDisposable
                    // are skipped through the as cast and the null-conditional call.
                    IDisposable dispBehavior = ((IPropertyAdapter)Get(propAdptorName)).PropertyValue as IDisposable;
                    dispBehavior?.Dispose();
                    RemovePropertyAdapter(propAdptorName);
                }
            }
        }

        /// <summary>
        /// Dispose the object
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The wrapper reference is cleared before the child adapters are disposed, and base
            // disposal runs last.
            m_BLWrapper = null;
            RemoveAllAdapter();

            base.Dispose(disposing);
        }
    }
}
