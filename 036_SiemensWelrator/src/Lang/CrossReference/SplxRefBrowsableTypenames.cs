namespace Siemens.Welrator.Lang.CrossReference
{
    /// <summary>
    /// Central place for xref browsable type names that are used in places where we cannot evtalin concrete type at
    /// compile time.
    /// </summary>
    public static class SplxRefBrowsableTypenames
    {
        /// <summary>
        /// The type name of the <see cref="XRefBrowsable"/> that is used for labels.
        /// </summary>
        public const string InternalLabel = "INTERNAL.Siemens.Welrator.Lang.CrossReference.XRefBrowsable.Label";

        /// <summary>
        /// The type name of <see cref="Siemens.Automation.DomainServices.TagService.VirtualMemberTags.VirtualMemberTagBLObject"/>
        /// </summary>
        public const string DomainServicesVirtualTagMember = "Siemens.Automation.DomainServices.TagService.VirtualMemberTags.VirtualMemberTagBLObject";

        /// <summary>
        /// These names are compared as strings against browsable type names, so each value must
        /// exactly match the full name of its type.
        /// </summary>
        public const string InternalVirtualTagMemberAcess = "INTERNAL.Siemens.Welrator.Lang.CrossReference.XRefBrowsable.VariableTagMemberAccessXRefBrowsable";

        public const string StructureProviderContainerStructureItem = "Siemens.Welrator.Lang.StructureProvider.ContainerStructureItem";
        public const string StructureProviderLeafStructureItem = "Siemens.Welrator.Lang.StructureProvider.LeafStructureItem";

        public const string InternalUnifiedInterfaceMemberAccess = "INTERNAL.Siemens.Welrator.Lang.CrossReference.XRefBrowsable.UnifiedMemberAccessXRefBrowsable";
    }
}
