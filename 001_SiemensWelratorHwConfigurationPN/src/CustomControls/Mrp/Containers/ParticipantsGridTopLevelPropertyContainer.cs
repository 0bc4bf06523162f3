using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.BLServices;
using Siemens.Welrator.HwConfiguration.BusinessLogic.ModelAccess;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.CommonInterface.PnSubmoduleInterface;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Containers
{
    /// <summary>
    /// Container for the grid type property container on the top level in participants grid
    /// and fill into the adapter
    /// </summary>
    internal class ParticipantsGridTopLevelPropertyContainer : PnIoCommonCommandBaseContainer
    {
        /// <summary>
        /// Set only when a ring is passed in and cleared on dispose, so it is null whenever the
        /// container was built without a ring.
        /// </summary>
        private DomainRingParticipantsGridBLWrapper m_BLWrapper;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParticipantsGridTopLevelPropertyContainer" /> class.
        /// </summary>
        /// <param name="subnet">The subnet.</param>
        /// <param name="domainRing">Ring object to get all ring participants
        /// (ports connected with each other) </param>
        public ParticipantsGridTopLevelPropertyContainer(IConfigBase subnet,
                                                         IConfigObjectCollection domainRing)
            : base(((IConfigObject)subnet).ConfigObject.CoreObject)
        {
            // The base constructor has already dereferenced subnet by this point, so a null subnet
            // fails there before this check is reached.
            if (subnet == null)
            {
                throw new ArgumentNullException("subnet");
            }

            // Adjust the spacing between the grid area and the upper/lower (default values) border of the custom control.
            AddStyle(HwcnCommonCommandStyles.BottomMarginReductionOnH | HwcnCommonCommandStyles.TopMarginReductionOnH);

            // Without a ring the grid stays empty: no wrapper is created and no rows are added.
            if (domainRing != null)
            {
                m_BLWrapper = new DomainRingParticipantsGridBLWrapper(subnet, domainRing);
                LoadProperties();
            }
        }

        /// <summary>
        /// Loads the labels.
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, MultiLanguageString> LoadLabels()
        {
            // Each key is also its resource name, and one dictionary is shared by every
            // participant row for its column headings.
            return new Dictionary<string, MultiLanguageString>()
            {
                {"Heading_Station_DeviceNames",  new MultiLanguageString("Heading_Station_DeviceNames")},
                {"Heading_MrpInstance",  new MultiLanguageString("Heading_MrpInstance")},
                {"Heading_MrpRingport1",  new MultiLanguageString("Heading_MrpRingport1")},
                {"Heading_MrpRingport2",  new MultiLanguageString("Heading_MrpRingport2")},
                {"Heading_MrpRole",  new MultiLanguageString("Heading_MrpRole")},
                {"Heading_MrpDomain", new MultiLanguageString("Heading_MrpDomain")}
            };
        }

        /// <summary>
        /// Loads the properties.
        /// </summary>
        private void LoadProperties()
        {
            IDictionary<string, MultiLanguageString> labels = LoadLabels();
            // The row order follows the order the wrapper returns the participants in.
            List<DomainRingParticipantsGridBLWrapper.DomainRingParticipantsGridData> participants = m_BLWrapper.GetRingParticipantsData();
            for (int i = 0; i < participants.Count; i++)
            {
                DomainRingParticipantsGridBLWrapper.DomainRingParticipantsGridData participant = participants[i];
                ParticipantsGridPropertyContainer domainsContainerPropertyContainer = new ParticipantsGridPropertyContainer(this,
                                                                                                                            m_BLWrapper,
                                                                                                                            participant,
                                                                                                                            participant.InterfaceSubmodule.CoreObject,
                                                                                                                            labels);
                // Row keys are "Row0", "Row1" and so on, and each row is bound to the
                // participant's interface submodule core object.
                this.AddPropertyContainer(domainsContainerPropertyContainer, "Row" + i.ToString(), participant.InterfaceSubmodule.CoreObject);
            }

        }

        /// <summary>
        /// Removes the all adapter.
        /// </summary>
        private void RemoveAllAdapter()
        {
            // The names are copied into a list first because RemovePropertyAdapter changes the
            // collection being walked.
            IList<string> propertyAdapters = this.PropertyAdapterNames.ToList();
            if (propertyAdapters == null)
            {
                return;
            }
            foreach (string adapter in propertyAdapters)
            {
                // Only values that implement IDisposable are disposed; the adapter entry is
                // removed either way.
                IDisposable propertyAdapter = ((IPropertyAdapter)this.Get(adapter)).PropertyValue as IDisposable;

                if (propertyAdapter != null)
                {
                    propertyAdapter.Dispose();
                }

                this.RemovePropertyAdapter(adapter);
            }
        }

        /// <summary>
        /// Executes the standard dispose functionality. User-specific cleanup, 
        /// which is not registered or buffered in the Dispose calls, must be implemented in a new overridden 
        /// Dispose function that calls this base Dispose function.
        /// </summary>
        /// <param name="disposing">
        /// Flag: Must be True, if call comes from the client. Must be False if call comes 
        /// from the destructor.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The wrapper reference is dropped before the adapters are torn down, and the base
            // dispose runs last.
            m_BLWrapper = null;
            RemoveAllAdapter();
            base.Dispose(disposing);
        }
    }
}
