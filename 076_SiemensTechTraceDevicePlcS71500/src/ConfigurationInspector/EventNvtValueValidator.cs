/*
 * Validates an event match value for a trigger tag whose type has named values. If the user's text
 * matches one of the given names, the name is replaced by its value text before the base
 * validator's syntax check runs, so both names and plain numbers are accepted.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.TechTrace.Device.Plc.S71500.Configuration.Shared;
using Siemens.TechTrace.Device.Plc.S71500.Helper;
using Siemens.TechTrace.Editor.Common._Helper;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.Sampling;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
    internal sealed class EventNvtValueValidator : EventValueValidator
    {
        private readonly IDictionary<string, ValueUnion> m_NamedValues;
        private readonly TraceConfigurationSignalTypeCode m_DataTypeCode;
        private readonly INamedValueFormatterHelper m_NamedValueFormatterHelper;

        public EventNvtValueValidator(System.IServiceProvider services, TypeClass triggerTagOperandType,
            EventType eventType, IDictionary<string, ValueUnion> namedValues) : base(services, triggerTagOperandType,
            eventType)
        {
            m_NamedValues = namedValues;
            // The signal type code is derived once from the trigger tag type and passed to the
            // helper for every lookup.
            m_DataTypeCode = TypeCodeHelper.GetSignalTypeCode(triggerTagOperandType);
            m_NamedValueFormatterHelper = NamedValueFormatterHelper.Instance;
        }

        protected override System.ValueType ValidateEventMatchValue(string inputValue, IVatSyntaxCheck syntaxCheck
            , out string errorDescription)
        {
            if (m_NamedValueFormatterHelper.TryGetNamedValueFromText(inputValue, m_NamedValues,
                TraceDisplayFormat.Dec, m_DataTypeCode, out var namedValue))
            {
                // The replacement text is requested in decimal display format; input that matches
                // no name reaches the base check unchanged.
                inputValue = namedValue;
            }
            return base.ValidateEventMatchValue(inputValue, syntaxCheck, out errorDescription);
        }
    }
}
