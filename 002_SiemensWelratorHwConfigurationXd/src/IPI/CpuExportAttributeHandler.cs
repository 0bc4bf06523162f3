/*
 * Builds a name-to-value dictionary from a proxy CPU for a fixed list of attribute descriptions
 * given at construction. ExportAttributes asks IpiUtilities.TryGetAttributeValue for each listed
 * source attribute and keeps only those it reports as found. CanExport accepts every target.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Constants;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI
{
    internal class CpuExportAttributeHandler:ICpuExportAttributeHandler
    {
        /// <summary>
        /// Held by reference, so changes the caller later makes to the list show up in later
        /// exports.
        /// </summary>
        private readonly IList<AttributeDetails> m_CpuAttributes;
         
        /// <summary>
        /// Creates an instance of <see cref="CpuExportAttributeHandler"/>
        /// </summary>
        /// <param name="attributes">CPU attributes to exhange with client.</param>
        internal CpuExportAttributeHandler(IList<AttributeDetails> attributes)
        {
            if (attributes == null)
            {
                throw new ArgumentNullException(nameof(attributes));
            }
            m_CpuAttributes = attributes;
        }
        /// <summary>
        /// Exports new attributes.
        /// </summary>
        /// <param name="proxyCpu">Proxy CPU object.</param>
        /// <param name="hardwareTarget">Selected hardware target object.</param>
        /// <returns>Attributes as collection of key-value pair.</returns>
        IDictionary<string, object> ICpuExportAttributeHandler.ExportAttributes(IConfigBase proxyCpu, IHwTarget hardwareTarget)
        {
            if (proxyCpu == null)
            {
                throw new ArgumentNullException(nameof(proxyCpu));
            }

            var attributeValues = new Dictionary<string, object>();
            // An empty list gives an empty dictionary, and hardwareTarget plays no part in the
            // result.
            foreach (var attribute in m_CpuAttributes)
            {
                if (IpiUtilities.TryGetAttributeValue(proxyCpu, attribute.SourceAttributeName, out var value))
                {
                    // Dictionary.Add throws ArgumentException if two list entries share a
                    // SourceAttributeName and both are found.
                    attributeValues.Add(attribute.SourceAttributeName, value);
                }
            }

            return attributeValues;
        }

        /// <summary>
        /// Export is never refused here: the target is not looked at and the error text is set
        /// empty.
        /// </summary>
        bool ICpuExportAttributeHandler.CanExport(IHwTarget hwTarget, out MultilingualText errorMessage)
        {
            errorMessage = string.Empty;
            return true;
        }
    }
}
