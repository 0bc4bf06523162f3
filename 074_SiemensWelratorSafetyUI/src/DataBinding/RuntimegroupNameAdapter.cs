using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.UI.Controls;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>
    /// The DataBinding-Adapter for HeaderValue: It defines how data of FRuntimegroup-Object is mapped
    /// to the Property  "Name" as a BaseAdapter User Interface Object.
    /// </summary>
    internal sealed class RuntimegroupNameAdapter : BaseAdapter, IRuntimegroupNameAdapter
    {
        private readonly IFRuntimegroup m_FRuntimegroup;

        private readonly ICoreObject m_RuntimegroupCore;
        private readonly Interface.IRuntimegroupLogic m_RuntimegroupLogic;

        private readonly ICommandProcessor m_CommandProcessor;

        private readonly Interface.IRuntimegroupValues m_RuntimegroupValues;

        /// <summary>
        /// Initializes a new instance of RuntimeGroupNameAdapter.
        /// </summary>
        /// <param name="fRuntimegroup">The associated F-Runtimegroup.</param>
        ///<param name="runtimeGroupCore">The associated core object.</param>
        /// <param name="runtimegroupLogic">The runtime group logic.</param>
        /// <param name="commandProcessor">The command processor.</param>
        public RuntimegroupNameAdapter(IFRuntimegroup fRuntimegroup,
                                       ICoreObject runtimeGroupCore,
                                       Interface.IRuntimegroupLogic runtimegroupLogic,
                                       ICommandProcessor commandProcessor)
        {
            m_FRuntimegroup = fRuntimegroup;
            m_RuntimegroupLogic = runtimegroupLogic;
            m_CommandProcessor = commandProcessor;
            m_RuntimegroupCore = runtimeGroupCore;
            // Values such as the maximum name length come from the controller that owns the group.
            m_RuntimegroupValues = new RuntimegroupValues(fRuntimegroup.FCpu);

            // The subscription is on the core object's Name attribute, so renames made elsewhere
            // also refresh the cell.
            SubscribeBaseAdapterEvent(PropertyName, runtimeGroupCore);
        }

        string IRuntimegroupNameAdapter.RuntimegroupName
        {
            get { return m_FRuntimegroup.RuntimegroupName; }
        }

        string IRuntimegroupNameAdapter.RuntimegroupNameExtended
        {
            get { return m_RuntimegroupLogic.GetRuntimegroupNameExtended(m_FRuntimegroup); }
        }

        /// <summary>
        /// Gets the path for variable attribute Runtimegroup.
        /// </summary>
        protected override string PropertyName
        {
            get
            {
                return "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";
            }
        }

        /// <summary>
        /// Gets for the property "Name" inside the RuntimeGroupNameAdapter the associated "DataType".
        /// </summary>
        protected override System.Type PropertyType
        {
            get
            {
                return typeof(string);
            }
        }

        /// <summary>
        /// Gets or sets the attribute value.
        /// </summary>
        protected override object PropertyValue
        {
            get
            {
                // The getter returns the extended name while the setter takes a plain name.
                // Validation compares the input against the plain name, the form the setter takes.
                return m_FRuntimegroup.RuntimegroupExtendedName;
            }

            set
            {
                // The value is passed through ToString, so a null input throws here.
                ChangeRuntimegroupName(value.ToString());
            }
        }

        /// <summary>
        /// Determines if an it is allowed to write to the associated model object.
        /// </summary>
        protected override bool ReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Disposes the adapter and unsubscribes.
        /// </summary>
        /// <param name="disposing">Determines whether the object should unsubscribe from events.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnsubscribeBaseAdapterEvent(PropertyName, m_RuntimegroupCore);
            }

            base.Dispose(disposing);
        }

        protected override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            // An input equal to the current plain name skips every check and counts as valid, so
            // keeping an unchanged name is always accepted.
            if (!inputValue.Equals(m_FRuntimegroup.RuntimegroupName))
            {
                // The length check runs before the empty check. A null input would throw at this
                // line before the empty check is reached.
                if (((string)inputValue).Length > m_RuntimegroupValues.RtgNameMaximumLength)
                {
                    errorInfo.ErrorDescription = new MultiLanguageString("RtgNameMustNotContainMoreThanXChars", typeof(RuntimegroupBaseView), m_RuntimegroupValues.RtgNameMaximumLength).ToString();
                    errorInfo.ErrorState = ErrorState.Error;
                    return false;
                }

                if (string.IsNullOrEmpty((string)inputValue))
                {
                    errorInfo.ErrorDescription = new MultiLanguageString("RtgNameMustNotBeEmpty", typeof(RuntimegroupBaseView)).ToString();
                    errorInfo.ErrorState = ErrorState.Error;
                    return false;
                }

                // Uniqueness is checked within the controller target that owns this group.
                if (!m_RuntimegroupLogic.IsUniqueRuntimegroupName(m_RuntimegroupCore.GetTarget(), (string)inputValue))
                {
                    errorInfo.ErrorDescription = new MultiLanguageString("RtgNameMustBeUnique", typeof(RuntimegroupBaseView)).ToString();
                    errorInfo.ErrorState = ErrorState.Error;
                    return false;
                }
            }
            // A valid input clears any earlier error, so a stale message does not stay on the
            // cell.
            errorInfo.ErrorDescription = string.Empty;
            errorInfo.ErrorState = ErrorState.NoError;
            return true;
        }

        private void ChangeRuntimegroupName(string runtimegroupName)
        {
            // The adapter unsubscribes during the command so that its own rename does not echo
            // back as an outside change. The subscription is restored even if Execute throws.
            UnsubscribeBaseAdapterEvent(PropertyName, m_RuntimegroupCore);
            ICommand command = m_CommandProcessor.CreateCommand("S7FP.ChangeRuntimegroupName");
            command.Arguments.Add("FRuntimegroup", m_FRuntimegroup);
            command.Arguments.Add("ControllerTarget", m_RuntimegroupCore.GetTarget());
            command.Arguments.Add("RuntimegroupName", runtimegroupName);
            // Validation is switched off here because ValidateValue has already checked the name.
            command.Arguments.Add("RequiresInputValidation", false);
            try
            {
                m_CommandProcessor.Execute(command);
            }
            finally
            {
                // Once the command has finished, the subscription comes back so later outside renames
                // refresh the cell again.
                SubscribeBaseAdapterEvent(PropertyName, m_RuntimegroupCore);
            }
        }
    }
}
