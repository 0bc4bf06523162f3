// Stand-in for the host framework: what a wizard dialog is created with: its header, its pages in order, and its
// check box.
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;

namespace Siemens.Automation.FrameApplication.WizardDialog
{
    public class WizardInitializationContext
    {
        public WizardInitializationContext(MultilingualText header, IEnumerable<IWizardPage> pages, CheckBoxInitialization checkBox)
        {
            Header = header;
            Pages = pages?.ToList() ?? new List<IWizardPage>();
            CheckBox = checkBox;
        }

        public MultilingualText Header { get; }

        public IList<IWizardPage> Pages { get; }

        public CheckBoxInitialization CheckBox { get; }
    }
}
