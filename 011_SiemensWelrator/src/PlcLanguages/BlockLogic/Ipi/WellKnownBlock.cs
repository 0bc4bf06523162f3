/*
 * Extends Block with library type identity. At construction it asks the library helper whether the
 * object is a user-library instance and, if so, keeps the type and version guids the helper
 * returns. Those guids then answer GetTypeId and GetVersionId. Otherwise both ids come from the
 * type object attributes, or are Guid.Empty when that set was not loaded.
 */
using System;

using Siemens.Welrator.PlcLanguages.LibraryTypes;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Ipi
{
    /// <summary>
    /// This is an abstract base class for blocks, which are types
    /// from known System-Lib or user libs.
    /// </summary>
    internal class WellKnownBlock : Block
    {
        /// <summary>
        /// Set once in the constructor; subclasses read it through IsUserLibType.
        /// </summary>
        private readonly bool m_IsUserLibType;
        private readonly Guid m_TypeGuid;
        private readonly Guid m_VersionGuid;

        protected bool IsUserLibType
        {
            get
            {
                return m_IsUserLibType;
            }
        }

        /// <summary>
        /// Runs after Block's constructor, so CoreObject is already assigned when the helper is
        /// called.
        /// </summary>
        protected WellKnownBlock(Initializer initializer)
            : base(initializer)
        {
            // The guids hold whatever the out parameters were given and are used only when this
            // returns true.
            m_IsUserLibType = IecplLibraryTypeHelperInternal.TryGetTypeAndVersionGuidFromUserLibInstance(
                CoreObject,
                out m_TypeGuid,
                out m_VersionGuid);
        }

        /// <summary>
        /// Default for subclasses that keep it; DataBlock, FunctionBlockTemplate and SystemDatatype
        /// replace it, and CodeBlock repeats the user-library test before its own rules.
        /// </summary>
        public override TypeCategoryEnum GetTypeCategory()
        {
            if (m_IsUserLibType)
                return TypeCategoryEnum.Custom;

            return TypeCategoryEnum.Standard;
        }

        public override Guid GetTypeId()
        {
            if (m_IsUserLibType)
                return m_TypeGuid;

            // Depends on the subclass factory having added ICoreTypeObjectAttributes; without that
            // set the result is Guid.Empty.
            var typeInfo = As<Automation.ObjectFrame.ICoreTypeObjectAttributes>();
            return typeInfo == null ? Guid.Empty : typeInfo.TypeObjectId;
        }

        public override Guid GetVersionId()
        {
            if (m_IsUserLibType)
                return m_VersionGuid;

            var typeInfo = this.As<Automation.ObjectFrame.ICoreTypeObjectAttributes>();
            return typeInfo == null ? Guid.Empty : typeInfo.VersionId;
        }
    }
}
