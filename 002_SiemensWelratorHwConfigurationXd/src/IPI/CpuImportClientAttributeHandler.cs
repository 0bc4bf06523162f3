/*
 * Hands imported CPU data to every IIpiProxyAttributeImporter that the working context's
 * DlcResolver returns. For each importer, the values named in its ExportedAttributes are copied
 * from cpuData into one IpiAttributes collection shared by all importers. The importer then reads
 * from that collection in SetAttributes on the hardware target. The proxy CPU argument is not
 * read.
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
    internal class CpuImportClientAttributeHandler:ICpuImportAttributeHandler
    {
        private readonly IWorkingContext m_WorkingContext;

        /// <summary>
        /// Creates an instance of <see cref="CpuImportClientAttributeHandler"/>
        /// </summary>
        /// <param name="workingContext">Working context</param>
        internal CpuImportClientAttributeHandler(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }
            m_WorkingContext = workingContext;
        }
        /// <summary>
        /// Imports new attributes. 
        /// </summary>
        /// <param name="proxyCpu">Proxy CPU object.</param>
        /// <param name="hardwareTarget">Selected hardware target object.</param>
        /// <param name="cpuData">Additional cpu data.</param>
        void ICpuImportAttributeHandler.ImportAttributes(IConfigObject proxyCpu, IHwTarget hardwareTarget, IDictionary<string, object> cpuData)
        {
            if (hardwareTarget == null)
            {
                throw new ArgumentNullException(nameof(hardwareTarget));
            }

            if (cpuData == null)
            {
                throw new ArgumentNullException(nameof(cpuData));
            }

            var additionalAttributes = new Dictionary<string, object>();
            var attributes = new IpiAttributes(additionalAttributes);
            var attributeImporters = m_WorkingContext.DlcResolver.GetAll<IIpiProxyAttributeImporter>();
            // The collection is not cleared between importers, so a later importer also sees
            // values copied for earlier ones. If two importers list the same name, copying it a
            // second time makes IpiAttributes throw ArgumentException.
            foreach (var importer in attributeImporters)
            {
                ExtractAdditionalAttributes(cpuData, importer, attributes);
                importer.SetAttributes((IDomainObject)hardwareTarget, attributes);
            }
        }

        private void ExtractAdditionalAttributes(IDictionary<string, object> cpuData, IIpiProxyAttributeImporter attributeImporter, IAttributes clientAttributes)
        {
            foreach (var attributeName in attributeImporter.ExportedAttributes)
            {
                // Names missing from cpuData and null values are skipped, so an importer can
                // receive fewer attributes than it lists.
                if (cpuData.TryGetValue(attributeName, out var value) && value != null)
                {
                    // Converting a value to its own type returns it unchanged. Holding it in a
                    // dynamic makes the AddValue overload be chosen from the value's run-time
                    // type, for example the int overload for a boxed 5.
                    dynamic obj = Convert.ChangeType(value, value.GetType());
                    clientAttributes.AddValue(attributeName, obj);
                }
            }
        }
    }
}
