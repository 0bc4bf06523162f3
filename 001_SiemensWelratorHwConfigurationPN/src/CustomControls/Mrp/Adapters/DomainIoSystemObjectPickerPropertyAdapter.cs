using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Validation;
using Siemens.Welrator.HwConfiguration.BusinessLogic.ModelAccess;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Adapters
{
    /// <summary>
    /// Represents the <see cref="DomainIoSystemObjectPickerPropertyAdapter"/> type, which provides properties that are used while rendering
    /// an object picker control dynamically in the mrp Io system grid.
    /// </summary>
    internal class DomainIoSystemObjectPickerPropertyAdapter : PnIoCommonCommandBaseAdapter, IPnCommonCommandPropertyAdapter, IDisposable
    {
        #region Private Fields

        private MrpDomainIoSystemGridBLWrapper m_bLWrapper;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DomainIoSystemObjectPickerPropertyAdapter" /> class.
        /// </summary>
        /// <param name="bLWrapper">The bl wrapper.</param>
        /// <param name="owner">The owner.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="hardwareObject">The hardware object.</param>
        public DomainIoSystemObjectPickerPropertyAdapter(MrpDomainIoSystemGridBLWrapper bLWrapper,
                                                         IHwcnCommonCommandPropertyContainer owner,
                                                         string propertyName,
                                                         ICoreObject hardwareObject)
            : base(owner, propertyName, hardwareObject)
        {
            m_bLWrapper = bLWrapper;

            // The action support service is detached, so a picked value is passed on through the
            // property-change handler instead of a command action.
            DetachService(typeof(IHwcnCommonCommandActionSupport));
        }

        #endregion

        #region Public Methods 

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
            PropertyChanged -= Object_Changed_EventHandler;
        }

        /// <summary>
        /// Adds subscription for managning the object chanegs
        /// </summary>
        public void InitializeObjectChangeSubscription()
        {
            PropertyChanged += Object_Changed_EventHandler;
        }

        /// <summary>
        /// Sets the object picker property value
        /// </summary>
        /// <param name="value">object instance</param>
        protected override void SetValue(object value)
        {
            base.SetValue(value);
            // Raises PropertyChanged after each set, which runs the wrapper handler with the new
            // value.
            NotifyPropertyChange();
        }

        /// <summary>
        /// Modifies the "Browsable" (Hide) and "ReadOnly" settings of the selected interface domain object picker in mrp io grid
        /// 
        /// </summary>
        /// <param name="sender">object instance</param>
        /// <param name="e">PropertyAdapterUpdateEventArgs instance</param>
        private void Object_Changed_EventHandler(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Throws if the wrapper is null or HardwareObject is null, because neither is checked.
            m_bLWrapper.PerformObjectPickerPropertyChangedEventHandler(HardwareObject.GetConfigObject(), PropertyValue);
        }

        #endregion
    }
}
