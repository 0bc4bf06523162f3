using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>
    /// A kind of communication a device item can take part in as a client (e.g. an I-device's transfer areas
    /// or a safety module): its number, its name and icon, the type of the submodule that stands for it, and
    /// whether the user may choose it.
    /// </summary>
    public class CommunicationClientData
    {
        /// <summary>The number that identifies the kind of communication.</summary>
        public int Type { get; set; }

        public MultiLanguageString TypeName { get; set; }

        public Image Icon { get; set; }

        /// <summary>The type of the (virtual) submodule that stands for the communication.</summary>
        public IConfigObjectTypeInfo ConfigObjectType { get; set; }

        public bool UserProjectable { get; set; }
    }
}
