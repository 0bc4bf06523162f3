/*
 * Binds a checkbox to the block number assignment mode of the F-program settings, where checked
 * means Automatic. The constructor subscribes to change notifications under the same property name
 * that PropertyName returns. GenericAdapterBase uses that name to pause the subscription while a
 * command runs and to drop it on Dispose. Reads compare the current mode with Automatic. Writes go
 * through the S7FP.ChangeNumberBehavior command, and only when the requested state differs from
 * the current one.
 */
namespace Siemens.Welrator.Safety.UI.DataBinding
{
    using System.ComponentModel;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// The number behavior adapter.
    /// </summary>
    internal class NumberBehaviorAdapter : ToggleAdapterBase
    {
        private BooleanConverter m_TypeConverter;

        /// <summary>
        /// Initializes a new instance of the <see cref="NumberBehaviorAdapter"/> class.
        /// </summary>
        /// <param name="fCpu">The f cpu.</param>
        /// <param name="commandProcessor">The command processor.</param>
        public NumberBehaviorAdapter(IFCpu fCpu, ICommandProcessor commandProcessor)
            : base(fCpu, commandProcessor)
        {
            // The name must match PropertyName exactly, because SetPropertyValueByCommand and
            // Dispose unsubscribe by PropertyName. This line also requires FProgramSettings to
            // exist at construction.
            SubscribeBaseAdapterEvent("Siemens.Welrator.Safety.Model.IFailsafeProgramSettings.AutomaticOrManual", GetCoreObjectFromFProgramSettings());
        }

        private ICoreObject GetCoreObjectFromFProgramSettings()
        {
            return FCpu.FProgramSettings.ExtractEncapsulatedCoreObject();
        }

        /// <inheritdoc/>
        protected override string PropertyName
        {
            get { return "Siemens.Welrator.Safety.Model.IFailsafeProgramSettings.AutomaticOrManual"; }
        }

        /// <inheritdoc/>
        protected override object PropertyValue
        {
            get
            {
                // Any mode other than Automatic reads as false.
                return FCpu.FProgramSettings.BlockNumberAssignmentMode == BlockNumberAssignment.Automatic;
            }

            set
            {
                // A value that is not a bool throws InvalidCastException here, before any command
                // is built.
                bool boolValue = (bool)value;
                // Example: the mode is Automatic and true is written, so no command runs. Writing
                // false issues the change command, and SetPropertyValueByCommand then fires
                // property changed if the executed command needs a UI update.
                if (boolValue != IsInAutomaticMode())
                {
                    SetPropertyValueByCommand("S7FP.ChangeNumberBehavior", value);
                }
            }
        }

        /// <inheritdoc/>
        protected override TypeConverter TypeConverter
        {
            // Created on first use and reused.
            get { return m_TypeConverter ?? (m_TypeConverter = new BooleanConverter()); }
        }

        #region private members

        private BlockNumberAssignment GetBlockNumberAssignment()
        {
            return FCpu.FProgramSettings.BlockNumberAssignmentMode;
        }

        private bool IsInAutomaticMode()
        {
            return GetBlockNumberAssignment() == BlockNumberAssignment.Automatic;
        }

        #endregion
    }
}
