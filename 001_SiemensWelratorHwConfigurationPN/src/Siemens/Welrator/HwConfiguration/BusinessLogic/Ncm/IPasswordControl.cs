using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm
{
    /// <summary>
    /// The password controls of the NCM security (a DLC): they host themselves in a container of a property page.
    /// </summary>
    public interface IPasswordControl
    {
        /// <summary>Hosts the entry of a file password (and its confirmation), bound to the adapters.</summary>
        void HostedXdbPasswordControl(System.Windows.Forms.Control container, string label, PropertyAdapterBase passwordAdapter, PropertyAdapterBase confirmationAdapter);

        /// <summary>Hosts the know-how protection of the object.</summary>
        void HostedKnowHowProtectionControl(System.Windows.Forms.Control container, IConfigBase configObject, IWorkingContext viewWorkingContext);
    }
}
