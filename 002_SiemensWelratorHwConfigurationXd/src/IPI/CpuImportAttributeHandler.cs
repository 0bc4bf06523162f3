using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Constants;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI
{
    /// <summary>
    /// Copies the values listed in the fixed attribute list from cpuData onto the proxy CPU.
    /// </summary>
    internal class CpuImportAttributeHandler: ICpuImportAttributeHandler
    {
        private readonly IList<AttributeDetails> m_CpuAttributes;
        /// <summary>
        /// Creates an instance of <see cref="CpuImportAttributeHandler"/>
        /// </summary>
        /// <param name="attributes">CPU attributes to exchange with client</param>
        public CpuImportAttributeHandler(IList<AttributeDetails> attributes)
        {
            if (attributes == null)
            {
                throw new ArgumentNullException(nameof(attributes));
            }

            m_CpuAttributes = attributes;
        }
        /// <summary>
        /// Imports new attributes.
        /// </summary>
        /// <param name="proxyCpu">Proxy CPU object.</param>
        /// <param name="hardwareTarget">Selected hardware target object.</param>
        /// <param name="cpuData">Additional CPU data.</param>
        void ICpuImportAttributeHandler.ImportAttributes(IConfigObject proxyCpu, IHwTarget hardwareTarget, IDictionary<string, object> cpuData)
        {
            // One access code is reused; GetNew resets it before each probe.
            var attributeAccessCode = new AttributeAccessCode();
            foreach (var cpuAttribute in m_CpuAttributes)
            {
                // The presence check in cpuData uses SourceAttributeName; the proxy is read and
                // written by TargetAttributeName.
                if (cpuData.TryGetValue(cpuAttribute.SourceAttributeName, out var value))
                {
                    // Reads only to learn whether the proxy already has the target attribute; the
                    // value read is thrown away.
                    proxyCpu.AttributeAccess.GetGenericAttribute(cpuAttribute.TargetAttributeName, attributeAccessCode.GetNew(), string.Empty);
                    if (attributeAccessCode.IsOkay)
                    {
                        proxyCpu.AttributeAccess.SetGenericAttribute(cpuAttribute.TargetAttributeName, value);
                    }
                    else//if the attribute doesn't exists in proxy then add it as persistent
                    {
                        // AttributeDataType must be a type name that Type.GetType can resolve. If
                        // it is not, type is null and Convert.ChangeType throws.
                        var type = Type.GetType(cpuAttribute.AttributeDataType);
                        var attributeValue = value;
                        proxyCpu.AttributeAccess.AddAnyAttribute(cpuAttribute.TargetAttributeName, null, Cast(attributeValue, type), false, true);
                    }
                }
            }
        }

        private dynamic Cast(dynamic to, Type from) => Convert.ChangeType(to, from);
    }
}
