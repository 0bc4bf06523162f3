/*
 * Supplies the check-and-repair sub-check objects and the wrappers they depend on, creating each
 * one lazily on first access and caching it for the life of this provider. Sub-checks that take
 * the provider itself resolve their siblings and wrappers through it. As a result, all checks made
 * by one provider share the same wrapper and checker instances. The properties can be read in any
 * order because each builds what it needs on demand.
 */
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.SubParts;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.SubParts
{
    internal class CheckAndRepairSubPartsServiceProvider : ICheckAndRepairSubPartsServiceProvider
    {
        /// <summary>
        /// Each access returns a new provider with empty caches, so objects from two reads of
        /// Instance are not shared.
        /// </summary>
        public static ICheckAndRepairSubPartsServiceProvider Instance => new CheckAndRepairSubPartsServiceProvider();

        /// <summary>
        /// Takes the factory's shared instance on first read; the backing field is declared below
        /// the property.
        /// </summary>
        public IXmlPartFactory XmlPartFactoryInstance => m_XmlPartFactory ??
                                                         (m_XmlPartFactory = Core.Storage.XmlPartFactory.Instance);
        private IXmlPartFactory m_XmlPartFactory;


        /// <summary>
        /// Built once per provider. The NoCopy checker receives this instance through its
        /// constructor, and the XML-part collector reads it through the provider.
        /// </summary>
        public ICoreObjectExtensionWrapper CoreObjectExtensionWrapper => m_CoreObjectExtensionWrapper ??
                                                         (m_CoreObjectExtensionWrapper = new CoreObjectExtensionWrapper());
        private ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper;

        public IInterfaceObjectWrapper InterfaceObjectWrapper => m_InterfaceObjectWrapper ??
                                                         (m_InterfaceObjectWrapper = new InterfaceObjectWrapper());
        private IInterfaceObjectWrapper m_InterfaceObjectWrapper;

        /// <summary>
        /// MemberExtensionWrapper.Instance builds a new wrapper on every read, so this cache is
        /// what makes the member-count and section-ID checkers share one.
        /// </summary>
        public IMemberExtensionWrapper MemberExtensionWrapperInstance => m_MemberExtensionWrapper ??
                                                         (m_MemberExtensionWrapper = MemberExtensionWrapper.Instance);
        private IMemberExtensionWrapper m_MemberExtensionWrapper;

        #region Check and Repair Implementation objects

        public ICheckAndRepairInternalIDs CheckAndRepairInternalIDs => m_CheckAndRepairInternalIDs ??
                                                            (m_CheckAndRepairInternalIDs = new CheckAndRepairInternalIDs());
        private ICheckAndRepairInternalIDs m_CheckAndRepairInternalIDs;

        /// <summary>
        /// Passing this lets the created checker reach the wrappers, factory and sibling checkers
        /// of this same provider.
        /// </summary>
        public ICheckAndRepairXmlParts CheckAndRepairXmlParts => m_CheckAndRepairXmlParts ??
                                                        (m_CheckAndRepairXmlParts = new CheckAndRepairXmlParts(this));
	    private ICheckAndRepairXmlParts m_CheckAndRepairXmlParts;

	    public ICheckAndRepairPartHierarchy CheckAndRepairPartHierarchy => m_CheckAndRepairPartHierarchy ??
	                                                                  (m_CheckAndRepairPartHierarchy = new CheckAndRepairPartHierarchy(this));
        private ICheckAndRepairPartHierarchy m_CheckAndRepairPartHierarchy;

        /// <summary>
        /// Constructors that take a wrapper are given the provider's cached wrapper, and reading it
        /// creates that wrapper if it does not exist yet.
        /// </summary>
        public ICheckAndRepairMemberCounts CheckAndRepairMemberCounts => m_CheckAndRepairMemberCounts ??
                                                                  (m_CheckAndRepairMemberCounts = new CheckAndRepairMemberCounts(MemberExtensionWrapperInstance));
        private ICheckAndRepairMemberCounts m_CheckAndRepairMemberCounts;

        public ICheckAndRepairNoCopyFlag CheckAndRepairNoCopyFlag => m_CheckAndRepairNoCopyFlag ??
                                                                     (m_CheckAndRepairNoCopyFlag = new CheckAndRepairNoCopyFlag(CoreObjectExtensionWrapper));
        private ICheckAndRepairNoCopyFlag m_CheckAndRepairNoCopyFlag;

        public ICheckAndRepairForRedundantXmlParts CheckAndRepairForRedundantXmlParts => m_CheckAndRepairForRedundantXmlParts ??
                                                                                         (m_CheckAndRepairForRedundantXmlParts = new CheckAndRepairForRedundantXmlParts(this));
        private ICheckAndRepairForRedundantXmlParts m_CheckAndRepairForRedundantXmlParts;

        public ICheckAndRepairSectionIDs CheckAndRepairSectionIDs => m_CheckAndRepairSectionIDs ??
                                                                     (m_CheckAndRepairSectionIDs = new CheckAndRepairSectionIDs(MemberExtensionWrapperInstance));
        private ICheckAndRepairSectionIDs m_CheckAndRepairSectionIDs;

        #endregion
    }
}
