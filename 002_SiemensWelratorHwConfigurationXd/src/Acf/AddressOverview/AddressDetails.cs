using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AddressOverview
{
    /// <summary>
    /// One row of the address overview: an address range of a module (or a free gap) with the
    /// module, rack, slot, device and system it belongs to, and its process image and OB.
    /// </summary>
    public class AddressDetails
    {
        /// <summary>
        /// Details of a free address range (a gap); the caller fills them.
        /// </summary>
        internal AddressDetails()
        {
        }

        /// <summary>
        /// Details of the address described by the property container; the caller fills them.
        /// </summary>
        internal AddressDetails(IPropertyContainer addressPropertyContainer)
        {
            AddressPropertyContainer = addressPropertyContainer;
        }

        /// <summary>The property container of the address (null for a gap).</summary>
        internal IPropertyContainer AddressPropertyContainer { get; }

        /// <summary>The module the address belongs to.</summary>
        internal ICoreObject CoreObject { get; set; }

        /// <summary>Type of the primitive I/O: I, Q, PI, PQ.</summary>
        internal string Type { get; set; }

        internal string StartAddress { get; set; }

        internal string EndAddress { get; set; }

        /// <summary>Name of the module, or the gap text for a free range.</summary>
        internal string ModelName { get; set; }

        internal string RackNumber { get; set; }

        internal string Slot { get; set; }

        internal string DeviceName { get; set; }

        internal string Size { get; set; }

        internal string DeviceNumber { get; set; }

        internal string SystemName { get; set; }

        internal string SystemAddress { get; set; }

        /// <summary>Whether the address lies on a PROFINET or a PROFIBUS system.</summary>
        internal TypePnDp IsPnDp { get; set; }

        /// <summary>The process image partition.</summary>
        internal string PIP { get; set; }

        internal MultiLanguageString OB { get; set; }

        /// <summary>The IO type flags of the address (IOTypes).</summary>
        internal int AddressType { get; set; }
    }
}
