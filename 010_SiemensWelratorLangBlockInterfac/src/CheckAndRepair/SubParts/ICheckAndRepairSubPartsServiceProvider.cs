using Storage = Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.SubParts
{
    /// <summary>
    /// The check and repair subparts service provider interface.
    /// </summary>
    internal interface ICheckAndRepairSubPartsServiceProvider
    {
        /// <summary>
        /// Gets the instance of the xml part factory.
        /// </summary>
        Storage::IXmlPartFactory XmlPartFactoryInstance { get; }

        /// <summary>
        /// Gets the instance of coreobject extension wrapper.
        /// </summary>
        ICoreObjectExtensionWrapper CoreObjectExtensionWrapper { get; }

        /// <summary>
        /// Gets the instance of the interface object wrapper.
        /// </summary>
        Common.IInterfaceObjectWrapper InterfaceObjectWrapper { get; }

        /// <summary>
        /// Gets the instance of the member extension wrapper.
        /// </summary>
        Common.IMemberExtensionWrapper MemberExtensionWrapperInstance { get; }

        /// <summary>
        /// Gets the instance of the check and repair internal IDs.
        /// </summary>
        ICheckAndRepairInternalIDs CheckAndRepairInternalIDs { get; }

        /// <summary>
        /// Gets the instance of the check and repair XML parts.
        /// </summary>
        ICheckAndRepairXmlParts CheckAndRepairXmlParts { get; }

        /// <summary>
        /// Gets the instance of the check and repair part hierarchy.
        /// </summary>
        ICheckAndRepairPartHierarchy CheckAndRepairPartHierarchy { get; }

        /// <summary>
        /// Gets the instance of the check and repair member counts.
        /// </summary>
        ICheckAndRepairMemberCounts CheckAndRepairMemberCounts { get; }

        /// <summary>
        /// Gets the instance of the check and repair no copy flag.
        /// </summary>
        ICheckAndRepairNoCopyFlag CheckAndRepairNoCopyFlag { get; }

        /// <summary>
        /// Gets the instance of the check and repair for redundant XML parts.
        /// </summary>
        ICheckAndRepairForRedundantXmlParts CheckAndRepairForRedundantXmlParts { get; }

        /// <summary>
        /// Gets the instance of the check and repair section.
        /// </summary>
        ICheckAndRepairSectionIDs CheckAndRepairSectionIDs { get; }
    }
}
