/*
 * Subclasses the object picker context only to expose its inherited NameColumnInfo through an
 * internal read-write property.
 */
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.ObjectPicker;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Itf;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.ObjectPicker
{
    internal class UmacUsersObjectPickerContext : ObjectPickerContext
    {
        /// <summary>
        /// Both accessors pass straight through to NameColumnInfo.
        /// </summary>
        internal INameColumnInfo CustomNameColumnInfo
        {
            get => NameColumnInfo;
            set => NameColumnInfo = value;
        }
    }
}
