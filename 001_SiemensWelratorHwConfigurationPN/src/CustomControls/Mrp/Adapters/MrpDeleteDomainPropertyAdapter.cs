using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Validation;
using Siemens.Welrator.HwConfiguration.Basics.CommonInterface;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.ModelAccess;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;
using System;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Adapters
{
    /// <summary>
    /// Represents an <see cref="MrpDeleteDomainPropertyAdapter"/> type, which provides properties that are used while rendering
    /// a check box control dynamically that is used in a mrp domains grid.
    /// </summary>
    /// <seealso cref="DomainManagementPropertyAdapterBase" />
    internal sealed class MrpDeleteDomainPropertyAdapter : DomainManagementPropertyAdapterBase, IPnCommonCommandPropertyAdapter, IDisposable
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MrpDeleteDomainPropertyAdapter" /> class.
        /// </summary>
        /// <param name="subnetCommandTargetBLAspect">The subnet BL.</param>
        /// <param name="owner">The owner.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="hardwareObject">The hardware object.</param>
        public MrpDeleteDomainPropertyAdapter(ISubnetCommandTargetBLAspect subnetCommandTargetBLAspect, ISubnetBLAspectContainer subnetBLAspectContainer, IHwcnCommonCommandPropertyContainer owner, string propertyName, ICoreObject hardwareObject)
        : base(subnetCommandTargetBLAspect, subnetBLAspectContainer, owner, propertyName, hardwareObject)
        {
            // Specifies that the property is immediately updated
            this.AddStyle(HwcnCommonCommandStyles.Immediate | HwcnCommonCommandStyles.UI | HwcnCommonCommandStyles.ConsideringCommandPropertyName);

            // The property may only set/reset by the "IPropertyValidateValue" interface 
            AddValidation(this);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the value without command.
        /// </summary>
        /// <param name="value">The value.</param>
        public override void SetValueWithoutCommand(object value)
        {
            // Any value set on this cell starts a delete, and the value itself is ignored;
            // ValidateValue decides whether a set gets through.
            Delete();
        }

        /// <summary>
        /// Releases the unmanaged resources used by the Adapter and optionally releases the managed resources.
        /// </summary>
        public void Dispose()
        {
            // Undoes the handler added in InitializeObjectChangeSubscription and does nothing
            // else.
            this.PropertyChanged -= Adapter_PropertyChanged;
        }

        /// <summary>
        /// Adds the event handler for UI property change
        /// </summary>
        public void InitializeObjectChangeSubscription()
        {
            this.PropertyChanged += Adapter_PropertyChanged;
        }

        /// <summary>
        /// Adapter's <see cref="PropertyAdapter"/> class event handler:  PropertyChanged
        /// This event is used to make the control read only if it is in read only mode else enables it
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs" /> instance containing the event data.</param>
        private void Adapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            if (HardwareObject == null)
            {
                // A row without a domain cannot be deleted.
                ReadOnly = true;
                return;
            }
            
            // The default domain is read-only, so it cannot be deleted from the grid.
            ReadOnly = MrpDomainBLAspectContainer.MrpDefaultDomainBLAspect.IsDefault;
        }

        /// <summary>
        /// Validate the selection value of is default property
        /// </summary>
        /// <param name="inputValue">input value for the IsDefault proeprty</param>
        /// <param name="typeContext">The type context.if the input value of the check box (of any) is true the selection 
        /// value will change to false to prevent the button click event. This is already handled in SetValuewithoutcommand</param>
        /// <param name="cultureInfo">The culture information.</param>
        /// <param name="errorInfo">The error information.</param>
        /// <returns> True or False </returns>
        public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // return true if: the PropertyAdapter is not a dummy and the current MRP domain is not set as default.
            return !IsDummy && !MrpDomainBLAspectContainer.MrpDefaultDomainBLAspect.IsDefault;
        }

        /// <summary>
        /// Initializes the internal object state.
        /// </summary>
        protected internal override void InitializeInternalObjectState()
        {
            PropertyType = typeof(bool);
            // The cell is always false; it acts as a button rather than holding any state.
            PropertyValue = false;

            Browsable = true;
            Enable = true;
            ReadOnly = MrpDomainBLAspectContainer.MrpDefaultDomainBLAspect.IsDefault;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The delete command is called and the delete window message will appear in the dialog at first. 
        /// If yes is clicked the selected MRP domain will be deleted. If No is clicked the user cancels the operation and the real domain is restored.
        /// </summary>
        /// <returns>true if the command is run successfully, false otherwise</returns>
        private bool Delete()
        {
            IDeleteCommand hwcnDeleteDomainCommand = GetDeleteDomainCommand();
            // The item is added before the command runs, and its own result decides whether the
            // delete counts as successful.
            IDeleteMrpDomainCommandItem deleteDomainCommandItem = hwcnDeleteDomainCommand?.AddDeleteMrpDomainCommandItem(HardwareObject);

            // Returns false when no command factory or command could be obtained.
            if (hwcnDeleteDomainCommand == null)
            {
                return false;
            }
            bool result = false;
            
            // The item's result is read only when the command both could run and did run;
            // otherwise the method returns false.
            if (hwcnDeleteDomainCommand.CanExecute() == CommonCommandResult.CanExecute && hwcnDeleteDomainCommand.Execute() == CommonCommandResult.Executed)
            {
                result = deleteDomainCommandItem.Result == Automation.CommonServices.CommandReturnCodes.Done;
            }

            return result;
        }

        /// <summary>
        /// Gets the instance of the delete MRP domain command.
        /// </summary>
        /// <returns>
        /// <see cref="IDeleteCommand" /> instance.
        /// </returns>
        private IDeleteCommand GetDeleteDomainCommand()
        {
            IDeleteCommand hwcnCommonCommand = LoadHwcnCommonCommandFactory()?.CreateCommand<IDeleteCommand>();
            if (hwcnCommonCommand != null)
            {
                // The command runs in the working context of the domain it deletes.
                hwcnCommonCommand.WorkingContext = HardwareObject?.GetWorkingContext();
            }

            return hwcnCommonCommand;
        }

        /// <summary>
        /// Loads the HWCN common command factory to create an instance of IHwcnCommonCommandFactory
        /// </summary>
        /// <returns>
        /// <see cref="IHwcnCommonCommandFactory" /> instance.
        /// </returns>
        private IHwcnCommonCommandFactory LoadHwcnCommonCommandFactory()
        {
            return HardwareObject?.GetWorkingContext()?.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.CommonInterface.HwcnCommonCommandFactory") as IHwcnCommonCommandFactory;
        }

        #endregion
    }
}
