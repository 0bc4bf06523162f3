/*
 * Declares a lookup of a password dialog adapter by property name and a validity check for the
 * dialog.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    internal interface IPasswordDialogPropertyAdapter
    {
        IPropertyAdapter GetPropertyAdapter(string propertyName);

        bool IsValid();
    }
}
