using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.BLServices;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Common;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Containers
{
    /// <summary>
    /// Contains the top level Pn Io Configuration Grid
    /// </summary>
    internal class DomainRingsTopLevelPropertyContainer : PnIoCommonCommandBaseContainer
    {
        /// <summary>
        /// Gets the MRP ring header name
        /// </summary>
        internal string MrpRingHead { get; private set; }

        /// <summary>
        /// Gets the MRP domain header name
        /// </summary>
        internal string MrpDomainHead { get; private set; }

        /// <summary>
        /// Gets the row header column identifier
        /// </summary>
        internal string RowHeaderColumnID { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DomainRingsTopLevelPropertyContainer" /> class.
        /// </summary>
        /// <param name="subnet">core object for subnet</param>
        public DomainRingsTopLevelPropertyContainer(IConfigObject subnet)
            : base(subnet.ConfigObject.CoreObject)
        {
            // The base constructor has already dereferenced subnet, so a null subnet throws there
            // before this check.
            if (subnet == null)
            {
                throw new ArgumentNullException("subnet");
            }
            RowHeaderColumnID = "_rowheadercolumn_";
            MrpRingHead = PNFunctions.Heading_MrpRing;
            MrpDomainHead = PNFunctions.Heading_MrpDomain;

            LoadContainers(subnet);

            this.AddStyle(HwcnCommonCommandStyles.BottomMarginReductionOnH | HwcnCommonCommandStyles.TopMarginReductionOnH);
        }

        /// <summary>
        /// Loads the containers.
        /// </summary>
        /// <param name="subnet">The subnet.</param>
        private void LoadContainers(IConfigObject subnet)
        {
            // Collects the rings from all interfaces on the subnet; a null result leaves the grid
            // empty.
            List<IConfigObjectCollection> listOfRing = PnTopologyUtilities.GetRings(NavigationUtilities.GetInterfacesOfSubnet(subnet));

            if (listOfRing != null)
            {
                int counter = 0;
                foreach (IConfigObjectCollection ring in listOfRing)
                {
                    // Rings are numbered from 1 for display, while the row keys start at "Row0".
                    DomainRingsPropertyContainer domainRingsPropertyContainer = new DomainRingsPropertyContainer(this, counter + 1, ring);
                    // Every ring row is bound to the subnet core object rather than to the ring.
                    this.AddPropertyContainer(domainRingsPropertyContainer, "Row" + counter.ToString(), subnet.ConfigObject.CoreObject);
                    counter++;
                }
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
            MrpRingHead = null;
            MrpDomainHead = null;
            RowHeaderColumnID = null;
            RemoveAllAdapter();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Removes all adapters of the container
        /// </summary>
        private void RemoveAllAdapter()
        {
            // The names are copied into a list first because removing adapters while walking the
            // live collection would change it.
            IList<string> propertyAdapters = this.PropertyAdapterNames.ToList();
            if (propertyAdapters == null)
            {
                return;
            }
            foreach (string adapter in propertyAdapters)
            {
                IDisposable propertyAdapter = ((IPropertyAdapter)this.Get(adapter)).PropertyValue as IDisposable;

                if (propertyAdapter != null)
                {
                    propertyAdapter.Dispose();
                }

                this.RemovePropertyAdapter(adapter);
            }
        }
    }
}
