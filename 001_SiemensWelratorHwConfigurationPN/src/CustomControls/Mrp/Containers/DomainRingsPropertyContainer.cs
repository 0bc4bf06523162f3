using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Notification;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Containers
{
    /// <summary>
    /// A row of the rings grid of a subnet: the ring's number (in the row header and the ring column) and the MRP domains
    /// its interfaces belong to (their names, each once, in the ring's order). The row only shows; nothing is edited.
    /// </summary>
    internal class DomainRingsPropertyContainer : PnIoCommonCommandBaseContainer
    {
        public DomainRingsPropertyContainer(DomainRingsTopLevelPropertyContainer owner, int ringNumber, IConfigObjectCollection ring)
            : base(null)
        {
            string number = ringNumber.ToString(CultureInfo.CurrentCulture);

            AddReadOnlyAdapter(owner.RowHeaderColumnID, number, null);
            AddReadOnlyAdapter("MrpRing", number, owner.MrpRingHead);

            string domains = string.Join(", ", (ring?.Cast<IConfigBase>() ?? Enumerable.Empty<IConfigBase>())
                .Select(ringInterface => ringInterface.GetMediaRedundancyDomainOfInterface())
                .Where(domain => domain != null)
                .Select(domain => domain.GetName())
                .Distinct());
            AddReadOnlyAdapter("MrpDomain", domains, owner.MrpDomainHead);
        }

        private void AddReadOnlyAdapter(string propertyName, string value, string label)
        {
            var adapter = new HwcnCommonCommandPropertyAdapterBase(this, propertyName, null)
            {
                PropertyValue = value,
                PropertyType = typeof(string),
                ReadOnly = true
            };
            if (label != null)
            {
                adapter.AddLabel(new MultiLanguageString(label));
            }
            AddPropertyAdapter(adapter);
        }
    }
}
