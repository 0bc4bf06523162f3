/*
 * Gathers extra CPU attributes from every IIpiProxyAttributeExporter that the working context's
 * DlcResolver returns. ExportAttributes lets each exporter in turn write into one IpiAttributes
 * wrapper around a single dictionary, then returns that dictionary. CanExport asks the same
 * exporters and stops at the first refusal. The proxy CPU argument is not read.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI
{
    internal class CpuExportClientAttributeHandler:ICpuExportAttributeHandler
    {
        private readonly IWorkingContext m_WorkingContext;

        /// <summary>
        /// Creates an instance of <see cref="CpuExportClientAttributeHandler"/>.
        /// </summary>
        /// <param name="workingContext">Working context</param>
        public CpuExportClientAttributeHandler(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }
            m_WorkingContext = workingContext;
        }

        /// <summary>
        /// Exports new attributes for client addin.
        /// </summary>
        /// <param name="proxyCpu">Proxy CPU object.</param>
        /// <param name="hardwareTarget">Selected hardware target object.</param>
        /// <returns>Attributes as collection of key-value pair.</returns>
        IDictionary<string, object> ICpuExportAttributeHandler.ExportAttributes(IConfigBase proxyCpu, IHwTarget hardwareTarget)
        {
            if (hardwareTarget == null)
            {
                throw new ArgumentNullException(nameof(hardwareTarget));
            }

            var additionalAttributes = new Dictionary<string, object>();
            var attributes = new IpiAttributes(additionalAttributes);
            // All exporters share one collection, and IpiAttributes refuses a name already
            // present, so two exporters adding the same name end the export with
            // ArgumentException.
            var attributeExporters = m_WorkingContext.DlcResolver.GetAll<IIpiProxyAttributeExporter>();
            foreach (var exporter in attributeExporters)
            {
                // The cast throws InvalidCastException if the hardware target is not an
                // IDomainObject.
                exporter.GetAttributes((IDomainObject)hardwareTarget, attributes);
            }

            return additionalAttributes;
        }

        bool ICpuExportAttributeHandler.CanExport(IHwTarget hwTarget, out MultilingualText errorMessage)
        {
            errorMessage = string.Empty;
            var attributeExporters = m_WorkingContext.DlcResolver.GetAll<IIpiProxyAttributeExporter>();
            foreach (var exporter in attributeExporters)
            {
                // Each call overwrites errorMessage. On failure it holds the refusing exporter's
                // text. On success it holds what the last exporter wrote, or stays empty when no
                // exporters are registered.
                if (!exporter.CanExport((IDomainObject)hwTarget, out errorMessage))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
