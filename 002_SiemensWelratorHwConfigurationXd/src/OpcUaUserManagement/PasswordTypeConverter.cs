using System.ComponentModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement
{
    /// <summary>
    /// The type converter of a user's password cell: the cell takes no typed text, so the password
    /// is entered in the password editor only.
    /// </summary>
    internal class PasswordTypeConverter : StringConverter
    {
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
