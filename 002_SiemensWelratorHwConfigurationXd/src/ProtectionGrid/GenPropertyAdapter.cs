using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    /// <summary>
    /// A property adapter of the protection grid that holds its value itself. A password cell's
    /// adapter (the one made with a working context) is edited in the password dropdown
    /// (EditUserTypeEditor) and keeps what the user confirmed there.
    /// </summary>
    internal class GenPropertyAdapter : PropertyAdapterBase
    {
        /// <summary>An adapter of the value, enabled or not.</summary>
        internal GenPropertyAdapter(string propertyName, object propertyValue, bool enable)
        {
            PropertyName = propertyName;
            PropertyType = propertyValue?.GetType() ?? typeof(object);
            PropertyValue = propertyValue;
            Enable = enable;
        }

        /// <summary>A password cell's adapter: edited in the password dropdown of the view's working context.</summary>
        internal GenPropertyAdapter(string propertyName, object propertyValue, bool enable, IWorkingContext workingContext)
            : this(propertyName, propertyValue, enable)
        {
            WorkingContext = workingContext;
            TypeEditor = new EditUserTypeEditor(this);
            TypeConverter = new EditUserTypeConverter();
        }

        /// <summary>The working context of the view, for a password cell.</summary>
        internal IWorkingContext WorkingContext { get; }

        /// <summary>Whether the password dropdown was closed with Okay.</summary>
        internal bool IsOkayButtonClicked { get; set; }

        /// <summary>The confirmation the user typed in the password dropdown; null until one was typed.</summary>
        internal string ConfirmationText { get; set; }
    }
}
