using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.SubParts
{
    /// <summary>
    /// Provides all checks for subparts.
    /// </summary>
    internal class CheckAndRepairSubPartsServiceProvider : ICheckAndRepairSubPartsServiceProvider
    {
        /// <summary>
        /// The field for <see cref="XmlPartFactoryInstance"/>.
        /// </summary>
        private IXmlPartFactory m_XmlPartFactory;

        /// <summary>
        /// The field for <see cref="CoreObjectExtensionWrapper"/>.
        /// </summary>
        private ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper;

        /// <summary>
        /// The field for <see cref="InterfaceObjectWrapper"/>.
        /// </summary>
        private Common.IInterfaceObjectWrapper m_InterfaceObjectWrapper;

        /// <summary>
        /// The field for <see cref="MemberExtensionWrapperInstance"/>.
        /// </summary>
        private IMemberExtensionWrapper m_MemberExtensionWrapper;

        /// <summary>
        /// The field for <see cref="CheckAndRepairInternalIDs"/>.
        /// </summary>
        private ICheckAndRepairInternalIDs m_CheckAndRepairInternalIDs;

        /// <summary>
        /// The field for <see cref="CheckAndRepairXmlParts"/>.
        /// </summary>
        private ICheckAndRepairXmlParts m_CheckAndRepairXmlParts;

        /// <summary>
        /// The field for <see cref="CheckAndRepairPartHierarchy"/>.
        /// </summary>
        private ICheckAndRepairPartHierarchy m_CheckAndRepairPartHierarchy;

        /// <summary>
        /// The field for <see cref="CheckAndRepairMemberCounts"/>.
        /// </summary>
        private ICheckAndRepairMemberCounts m_CheckAndRepairMemberCounts;

        /// <summary>
        /// The field for <see cref="CheckAndRepairNoCopyFlag"/>.
        /// </summary>
        private ICheckAndRepairNoCopyFlag m_CheckAndRepairNoCopyFlag;

        /// <summary>
        /// The field for <see cref="CheckAndRepairForRedundantXmlParts"/>.
        /// </summary>
        private ICheckAndRepairForRedundantXmlParts m_CheckAndRepairForRedundantXmlParts;

        /// <summary>
        /// The field for <see cref="CheckAndRepairSectionIDs"/>.
        /// </summary>
        private ICheckAndRepairSectionIDs m_CheckAndRepairSectionIDs;

        /// <summary>
        /// Gets the ICheckAndRepairSubPartsServiceProvider.
        /// </summary>
        /// <value>The ICheckAndRepairSubPartsServiceProvider.</value>
        public static ICheckAndRepairSubPartsServiceProvider Instance
        {
            // Every read creates a new provider with empty caches. Checkers taken from different
            // Instance reads share nothing.
            get { return new CheckAndRepairSubPartsServiceProvider(); }
        }

        /// <inheritdoc />
        public IXmlPartFactory XmlPartFactoryInstance
        {
            // The factory and the member wrapper come from their own Instance properties. The
            // core-object and interface-object wrappers are created new for each provider.
            get { return this.m_XmlPartFactory ?? (this.m_XmlPartFactory = XmlPartFactory.Instance); }
        }

        /// <inheritdoc />
        public ICoreObjectExtensionWrapper CoreObjectExtensionWrapper
        {
            get { return this.m_CoreObjectExtensionWrapper ?? (this.m_CoreObjectExtensionWrapper = new CoreObjectExtensionWrapper()); }
        }

        /// <inheritdoc />
        public Common.IInterfaceObjectWrapper InterfaceObjectWrapper
        {
            get { return this.m_InterfaceObjectWrapper ?? (this.m_InterfaceObjectWrapper = new Common.InterfaceObjectWrapper()); }
        }

        /// <inheritdoc />
        public IMemberExtensionWrapper MemberExtensionWrapperInstance
        {
            get { return this.m_MemberExtensionWrapper ?? (this.m_MemberExtensionWrapper = MemberExtensionWrapper.Instance); }
        }

        /// <inheritdoc />
        public ICheckAndRepairInternalIDs CheckAndRepairInternalIDs
        {
            get { return this.m_CheckAndRepairInternalIDs ?? (this.m_CheckAndRepairInternalIDs = new CheckAndRepairInternalIDs()); }
        }

        /// <inheritdoc />
        public ICheckAndRepairXmlParts CheckAndRepairXmlParts
        {
            // Checkers that need further services get this provider and resolve them lazily. They
            // therefore share the wrappers cached here.
            get { return this.m_CheckAndRepairXmlParts ?? (this.m_CheckAndRepairXmlParts = new CheckAndRepairXmlParts(this)); }
        }

        /// <inheritdoc />
        public ICheckAndRepairPartHierarchy CheckAndRepairPartHierarchy
        {
            get { return this.m_CheckAndRepairPartHierarchy ?? (this.m_CheckAndRepairPartHierarchy = new CheckAndRepairPartHierarchy(this)); }
        }

        /// <inheritdoc />
        public ICheckAndRepairMemberCounts CheckAndRepairMemberCounts
        {
            // The member-count and section-id checkers receive the same cached member wrapper
            // instance.
            get { return this.m_CheckAndRepairMemberCounts ?? (this.m_CheckAndRepairMemberCounts = new CheckAndRepairMemberCounts(this.MemberExtensionWrapperInstance)); }
        }

        /// <inheritdoc />
        public ICheckAndRepairNoCopyFlag CheckAndRepairNoCopyFlag
        {
            // The no-copy checker gets the core-object wrapper cached by this provider, the same
            // one the parts collector uses.
            get { return this.m_CheckAndRepairNoCopyFlag ?? (this.m_CheckAndRepairNoCopyFlag = new CheckAndRepairNoCopyFlag(this.CoreObjectExtensionWrapper)); }
        }

        /// <inheritdoc />
        public ICheckAndRepairForRedundantXmlParts CheckAndRepairForRedundantXmlParts
        {
            get { return this.m_CheckAndRepairForRedundantXmlParts ?? (this.m_CheckAndRepairForRedundantXmlParts = new CheckAndRepairForRedundantXmlParts(this)); }
        }

        /// <inheritdoc />
        public ICheckAndRepairSectionIDs CheckAndRepairSectionIDs
        {
            get { return this.m_CheckAndRepairSectionIDs ?? (this.m_CheckAndRepairSectionIDs = new CheckAndRepairSectionIDs(this.MemberExtensionWrapperInstance)); }
        }
    }
}
