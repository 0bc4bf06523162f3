namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    using System;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>Extensions for <see cref="IMemberDataView"/> and stuff</summary>
    [PublicUse]
    public static class MemberViewUtils
    {
        /// <summary>Create a <see cref="IMemberDataView"/> for an arbitrary block</summary>
        /// <param name="block">Block to get the <see cref="IMemberDataView"/> for.</param>
        /// <param name="elements">The member (data) view elements.</param>
        /// <returns><see cref="IMemberDataView"/> if it was possible to create; null otherwise</returns>
        public static IMemberDataView CreateMemberDataView(this ICoreObject block, ViewElements elements = ViewElements.AllButSections)
        {
            // Null, deleted or TRef blocks give null instead of a view.
            if (block == null || block.IsDeleted || block.IsTRef)
                return null;

            // The block must implement IServiceProvider, or the cast throws InvalidCastException.
            // A null service is passed on as null.
            var structuralView = (IMemberDataView)((IServiceProvider)block).GetService(typeof(IMemberDataView));
            if (structuralView != null)
                structuralView.ViewElements = elements;

            return structuralView;
        }

        /// <summary>Create a <see cref="IMemberStructuralView"/> for an arbitrary block</summary>
        /// <param name="block">Block to get the <see cref="IMemberStructuralView"/> for.</param>
        /// <param name="elements">The member (structural) view elements.</param>
        /// <returns><see cref="IMemberStructuralView"/> if it was possible to create; null otherwise</returns>
        public static IMemberStructuralView CreateMemberStructuralView(this ICoreObject block, ViewElements elements = ViewElements.AllButSections)
        {
            if (block == null || block.IsDeleted || block.IsTRef)
                return null;

            var structuralView = (IMemberStructuralView)((IServiceProvider)block).GetService(typeof(IMemberStructuralView));
            if (structuralView != null)
                structuralView.ViewElements = elements;

            return structuralView;
        }

        /// <summary>Gets the block interface for a specific section.</summary>
        /// <param name="block">The block.</param>
        /// <param name="section">Type of the section.</param>
        /// <returns>Member for this section or null, if the block does not have this section (i.e. <paramref name="section"/>=Output but we have a FB interface)</returns>
        public static IMember GetBlockInterfaceSection(this ICoreObject block, Section section)
        {
            // Requests AllStructuralElements instead of the default AllButSections, because the
            // lookup below is by section.
            var structuralView = (block != null) ? block.CreateMemberStructuralView(ViewElements.AllStructuralElements) : null;

            // Null when no view can be created or the block has no such section.
            return structuralView?.Children.GetBySection(section);
        }

        /// <summary>Gets the block interface for a specific section.</summary>
        /// <param name="block">The block.</param>
        /// <param name="section">Type of the section.</param>
        /// <returns>Member for this section or null, if the block does not have this section (i.e. <paramref name="section"/>=Output but we have a FB interface)</returns>
        public static IMember GetBlockInterfaceSection(this IBlock block, Section section)
        {
            // A null block gives null.
            return block != null ? GetBlockInterfaceSection(block.CoreObject, section) : null;
        }

        /// <summary>
        /// Gets direct child member container, which represents the given section.
        /// </summary>
        /// <param name="container">Container containing the section</param>
        /// <param name="section">Section to get member container for</param>
        /// <param name="throwIfNotFound">Indicates that exception should be thrown if section is not found</param>
        /// <returns>Member container</returns>
        /// <exception cref="InvalidOperationException">Thrown only if section is not found and throwIfNotFound is set to true</exception>
        public static IMemberContainer GetSection(this IMemberContainer container, Section section, bool throwIfNotFound = true)
        {
            // Until now we didn't have a section for union contents and static variables of a function, keep this fallback.
            if (section == Section.NotSet || section == Section.Static)
            {
                // These sections resolve to the container itself, so the result is never null on
                // this path.
                return container;
            }

            // Children may be null; the section then counts as not found.
            var result = container.Children?.GetBySection(section);
            // With throwIfNotFound false, a missing section comes back as null and callers must
            // handle it.
            if (result == null && throwIfNotFound)
            {
                throw new InvalidOperationException($"Failed to find section {section} in {container.Name}");
            }

            return result;
        }
    }
}
