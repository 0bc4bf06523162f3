/*
 * Moves two IEC plan values, "LocalIdentifierCrcVersion" and "IecplCRC", between a hardware
 * target's configuration object and an IPI proxy's attribute set. On export, GetAttributes reads
 * each value and adds only those that could be read. On import, SetAttributes writes back each
 * value present in the attribute set. Both directions do nothing while the IECPL attributes
 * separation feature is enabled. Attach must run first, because the working context it stores is
 * used to resolve the provider that maps a domain object to its core object.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
    [IpiProxyAttributeExporterRoot]
    internal class IpiProxyIecplProvider : IAttachable, IIpiProxyAttributeExporter, IIpiProxyAttributeImporter
    {
        /// <summary>
        /// Stays null until Attach runs; GetConfigObject dereferences it, so exporting or importing
        /// before Attach throws NullReferenceException.
        /// </summary>
        private IWorkingContext m_WorkingContext = null;

        // Must be identical to what the IEC Plan Generator plugin uses to filter out the new attributes
        const string c_IecplAttributesSeparationFunctionality = "Hwcn-IECPL-Attributes-Separation-Functionality";

        /// <summary>
        /// Captured once when the type is initialized and shared by all instances.
        /// </summary>
        private static readonly IFeatureSet m_FeatureSet = FeatureSet.Current;

        // Must be identical to the string in HwTargetProvider to avoid dependency and/or additional public interface exposure
        const string c_DlcHwTargetProvider = "Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject.HwTargetProvider";

        #region ------------------------------------------ IAttachable Members ------------------------------------------
        bool IAttachable.Attach(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            m_WorkingContext = workingContext;
            // Attach succeeds for any non-null context.
            return true;
        }

        void IAttachable.PostAttach()
        {
        }
        #endregion

        #region ------------------------------------------ IIpiProxyAttributeExporter Members ------------------------------------------
        void IIpiProxyAttributeExporter.GetAttributes(IDomainObject module, IAttributes attributes)
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }
            if (attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }

            // With the separation feature enabled, no attributes are added at all.
            if (!m_FeatureSet.IsEnabled(c_IecplAttributesSeparationFunctionality))
            {
                IConfigBase cpuConfigObject = GetConfigObject(module);

                AddIecplAttributes(attributes, cpuConfigObject);
            }
        }
        #endregion

        #region ------------------------------------------ IIpiProxyAttributeImporter Members ------------------------------------------
        IEnumerable<string> IIpiProxyAttributeImporter.ExportedAttributes
        {
            get
            {
                // A fresh list is returned on each get; its names match the keys read and written
                // by AddIecplAttributes and SetAttributes.
                return new List<string>()
                {
                    "LocalIdentifierCrcVersion",
                    "IecplCRC"
                };
            }
        }

        /// <summary>
        /// Export is never refused, and the error message is always empty.
        /// </summary>
        bool IIpiProxyAttributeExporter.CanExport(IDomainObject module, out MultilingualText errorMessage)
        {
            errorMessage = (MultilingualText)string.Empty;
			return true;
        }

        void IIpiProxyAttributeImporter.SetAttributes(IDomainObject module, IAttributes attributes)
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }
            if (attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }

            if (!m_FeatureSet.IsEnabled(c_IecplAttributesSeparationFunctionality))
            {
                IConfigBase proxyCpu = GetConfigObject(module);

                // The generic types match those read on export: int for the version and long for
                // the CRC.
                SetIecplAttributes<int>("LocalIdentifierCrcVersion", attributes, proxyCpu);

                SetIecplAttributes<long>("IecplCRC", attributes, proxyCpu);
            }
        }

        private IConfigBase GetConfigObject(IDomainObject module)
        {
            // Resolves the provider by name through the working context, asks it for the core
            // object of the IHwTarget behind the module, and then converts that into its config
            // object through the wrapper.
            IDomainToCoreObjectSupport hwTargetProvider = m_WorkingContext.DlcResolver.Get<IDomainToCoreObjectSupport>(c_DlcHwTargetProvider);
            ICoreObject coreObject = hwTargetProvider.TryGetCoreObject(typeof(IHwTarget), module);

            ICoreObjectExtensionsWrapper coreObjectExtensionsWrapper = new CoreObjectExtensionsWrapper();

            return coreObjectExtensionsWrapper.GetConfigObject(coreObject);
        }

        private void AddIecplAttributes(IAttributes attributes, IConfigBase configObject)
        {
            // Each read passes code.GetNew() and then tests code.IsOkay. A value is added only on
            // success, so the default 0 is not exported in place of an unreadable attribute.
            AttributeAccessCode code = new AttributeAccessCode();

            // LocalIdentifierCrcVersion
            int localIdentifierCrcVersion = configObject.AttributeAccess.GetAnyAttribute<int>("LocalIdentifierCrcVersion", code.GetNew(), 0);
            if (code.IsOkay)
            {
                attributes.AddValue("LocalIdentifierCrcVersion", localIdentifierCrcVersion);
            }

            // IecplCRC
            long iecplCRC = configObject.AttributeAccess.GetAnyAttribute<long>("IecplCRC", code.GetNew(), 0);
            if (code.IsOkay)
            {
                attributes.AddValue("IecplCRC", iecplCRC);
            }
        }

        private void SetIecplAttributes<T>(string attributeName, IAttributes attributes, IConfigBase proxyCpu)
        {
            // Names missing from the incoming set leave the proxy CPU's current value unchanged.
            if (attributes.IsExist(attributeName))
            {
                T attributeValue = attributes.ReadValue<T>(attributeName);

                proxyCpu.AttributeAccess.SetAnyAttribute(attributeName, attributeValue);
            }
        }
        #endregion
    }
}
