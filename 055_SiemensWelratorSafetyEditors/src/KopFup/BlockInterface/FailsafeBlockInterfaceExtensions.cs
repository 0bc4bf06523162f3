/*
 * Bundles the failsafe extensions for one block. The base class receives the block, and each
 * Create override builds one extension for a given block core object, throwing on null. Type
 * restriction and parameter validation share one type supplier, one InterfaceExtensionHelper and
 * the object factory, so both apply the same type and multi-instance rules. The structure-change
 * interceptor needs only the block. Every constructor dependency is required and null-checked.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Safety.Editors.KopFup.BlockInterface
{
    internal class FailsafeBlockInterfaceExtensions : BlockInterfaceExtensions
    {
        private readonly IInterfaceTypeSupplier m_FailsafeTypeSupplier;
        private readonly IClassifier m_Classifier;
        private readonly IFailsafeKnowHowFactory m_FailsafeKnowHowFactory;
        private readonly IInterfaceExtensionHelper m_InterfaceExtensionHelper;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        #region CTORs
        public FailsafeBlockInterfaceExtensions(ICoreObject block, IInterfaceTypeSupplier typeSupplier, IFailsafeObjectFactory failsafeObjectFactory, IClassifier classifier, IFailsafeKnowHowFactory failsafeKnowHowFactory)
            : base(block)
        {
            m_FailsafeTypeSupplier = typeSupplier ?? throw new ArgumentNullException("typeSupplier");
            m_Classifier = classifier ?? throw new ArgumentNullException("classifier");
            m_FailsafeKnowHowFactory = failsafeKnowHowFactory ?? throw new ArgumentNullException("failsafeKnowHowFactory");
            m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException("failsafeObjectFactory");
            // Built once per instance from the same object factory and handed to both the type
            // restriction and the validation extension.
            m_InterfaceExtensionHelper = new InterfaceExtensionHelper(failsafeObjectFactory);
        }
        #endregion

        protected override ITypeRestrictionExtension CreateTypeRestrictionExtension(ICoreObject blockCoreObject)
        {
            if (blockCoreObject == null)
            {
                throw new ArgumentNullException("blockCoreObject");
            }
            return new TypeRestrictionExtension(blockCoreObject, m_FailsafeTypeSupplier, m_InterfaceExtensionHelper, m_Classifier, m_FailsafeKnowHowFactory, m_FailsafeObjectFactory);
        }

        protected override IStructureChangeInterceptorExtension CreateStructureChangeInterceptorExtension(ICoreObject blockCoreObject)
        {
            if (blockCoreObject == null)
            {
                throw new ArgumentNullException("blockCoreObject");
            }

            // The interceptor needs only the block to decide whether new members in a section are
            // refused.
            return new StructureChangeInterceptor(blockCoreObject);
        }

        protected override IValidationExtension CreateValidationExtension(ICoreObject blockCoreObject)
        {
            if (blockCoreObject == null)
            {
                throw new ArgumentNullException("blockCoreObject");
            }

            // Validation is not given blockCoreObject; it reads the block from each member it
            // validates.
            return new ParameterValidationExtension(m_FailsafeTypeSupplier, m_InterfaceExtensionHelper, m_FailsafeObjectFactory);
        }
    }
}
