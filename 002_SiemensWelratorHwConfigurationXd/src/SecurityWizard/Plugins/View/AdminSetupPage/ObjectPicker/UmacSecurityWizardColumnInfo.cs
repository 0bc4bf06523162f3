/*
 * Supplies the name column of the wizard's object picker: a localized caption built anew on each
 * access, plus a settable tooltip.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication.ObjectPicker;
using Siemens.Automation.UI.Controls;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.ObjectPicker
{
    class UmacSecurityWizardColumnInfo : INameColumnInfo
    {
        public MultiLanguageString Caption => new MultiLanguageString("Column_Name", typeof(SecurityWizardResources));

        public ToolTipInfo ToolTipInfo { get; set; }
    }
}
