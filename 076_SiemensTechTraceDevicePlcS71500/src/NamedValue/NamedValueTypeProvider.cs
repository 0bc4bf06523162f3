using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.SwTarget.PeDomainObject.DOL;
using Siemens.TechTrace.Device.Plc.S71500.NamedValue.EventArg;
using Siemens.TechTrace.Editor.Interfaces.Sampling;

namespace Siemens.TechTrace.Device.Plc.S71500.NamedValue
{
    /// <summary>
    /// The named value types (local enumerations) declared in the program of the trace's controller, as the PLC languages'
    /// named value type support gives them for the documents of the controller's program; a data type is one of them when
    /// its name (or its name with its namespace) is that of one.
    /// </summary>
    internal sealed class NamedValueTypeProvider : INamedValueTypeProvider
    {
        private readonly IWorkingContext m_WorkingContext;
        private readonly ICoreObject m_ControllerTarget;

        public NamedValueTypeProvider(IWorkingContext workingContext, ICoreObject controllerTarget)
        {
            m_WorkingContext = workingContext;
            m_ControllerTarget = controllerTarget;
        }

        /// <summary>A named value type changed in the structure editor (the editor's notification of that is not in this tree).</summary>
        public event EventHandler<ChangeNamedValuesEventArgs> NamedValueTypeChanged;

        public bool IsNamedValueType(string dataType)
        {
            return FindNamedValueType(dataType) != null;
        }

        /// <summary>The named values of the type by name, each value as the sample value of its number; null for a data type
        /// that is no named value type.</summary>
        public IDictionary<string, ValueUnion> GetNamedValues(string dataType)
        {
            INamedValueType namedValueType = FindNamedValueType(dataType);
            if (namedValueType == null)
            {
                return null;
            }

            var namedValues = new Dictionary<string, ValueUnion>();
            foreach (INamedValue namedValue in namedValueType.NamedValues)
            {
                string rawValue = namedValue.Value?.RawString;
                if (long.TryParse(rawValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out long signedValue))
                {
                    namedValues[namedValue.Name] = new ValueUnion(signedValue);
                }
                else if (ulong.TryParse(rawValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out ulong unsignedValue))
                {
                    namedValues[namedValue.Name] = new ValueUnion(unsignedValue);
                }
            }

            return namedValues;
        }

        public void Dispose()
        {
            NamedValueTypeChanged = null;
        }

        private INamedValueType FindNamedValueType(string dataType)
        {
            if (string.IsNullOrEmpty(dataType) || m_ControllerTarget == null)
            {
                return null;
            }

            string name = dataType.Trim('"');
            return GetNamedValueTypeSupport()?.GetNamedValues().FirstOrDefault(namedValueType =>
                namedValueType.Name == name || (namedValueType.Namespace + "." + namedValueType.Name) == name);
        }

        private INamedValueTypeSupport GetNamedValueTypeSupport()
        {
            var documentServiceFactory = m_WorkingContext.DlcResolver.Get<ISplDocumentServiceTiaFactory>();
            var namedValueTypesServiceFactory = m_WorkingContext.DlcResolver.Get<INamedValueTypesServiceFactory>();
            var domainObjectSupport = m_WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.SwTarget.Legacy.CoreToSplDomainObjectSupport") as ICoreToDomainObjectSupport;
            var swTarget = domainObjectSupport?.TryGetDomainObject(typeof(SplSwTarget), m_ControllerTarget) as ISwTarget;
            if (documentServiceFactory == null || namedValueTypesServiceFactory == null || swTarget == null)
            {
                return null;
            }

            var documentService = documentServiceFactory.Create(SplDocumentScope.Target(m_ControllerTarget, SplDocumentType.Program));
            return new NamedValueTypeSupport(documentService, namedValueTypesServiceFactory, swTarget);
        }
    }
}
