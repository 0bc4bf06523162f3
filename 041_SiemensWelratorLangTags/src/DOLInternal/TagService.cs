/*
 * Gives callers tag and global-constant wrappers for a fixed set of scope objects.
 * GetGlobalConstants walks from each scope object to the tag tables linked to it as their target,
 * then to each table's content, and wraps each matching object in TableGlobalConstant; the walk
 * runs again on every call. ObtainTag and ObtainGlobalConstant skip the walk and wrap one
 * container's core object, or return null when it has no tag business logic. One notification
 * service lives as long as the TagService, and every other public member throws
 * NotSupportedException.
 */
namespace Siemens.Welrator.Lang.Tags.DOLInternal
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Tags.DOLExternal;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Compile;
    using Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Navigation;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Notification;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Structure;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;
    using Siemens.Welrator.Lang.Tags.DOLExternal.TagTable;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Validation;
    using Siemens.Welrator.Lang.Tags.LegacySupport;

    /// <summary>
    /// The global constants of the tag tables of a scope's objects (the tables that name an object as their target,
    /// and the constants each table holds, read anew on each call), and the tags of its tables' objects.
    /// </summary>
    internal sealed class TagService : DOLExternal.ITagService, IDoNotUseTagService
    {
        /// <summary>
        /// The constructor rejects only null. The sequence is enumerated anew by each TableContent
        /// call.
        /// </summary>
        private readonly IEnumerable<ICoreObject> m_ScopeObjects;
        /// <summary>
        /// Created with the service, and GetNotificationService returns this same instance each
        /// time, so all callers attach to one set of events.
        /// </summary>
        private readonly NotificationService m_NotificationService = new NotificationService();

        public TagService(IEnumerable<ICoreObject> scopeObjects)
        {
            m_ScopeObjects = scopeObjects ?? throw new ArgumentNullException(nameof(scopeObjects));
        }

        public IFilterableGlobalConstantCollection GetGlobalConstants()
        {
            // TableContent keeps only items that pass the business-logic test the
            // TableGlobalConstant constructor makes, so these items don't hit its
            // ArgumentException.
            return new GlobalConstantCollection(TableContent(WelratorConstantTagData.TypeId).Select(constant => new TableGlobalConstant(constant)));
        }

        public INotificationService GetNotificationService()
        {
            return m_NotificationService;
        }

        /// <summary>The tag of the object; null for an object that holds no tag (its callers then take the object by its name).</summary>
        public ITag ObtainTag(ObjectContainer container)
        {
            // The cast throws InvalidCastException for a container that is not an
            // ICoreObjectProvider.
            ICoreObject tag = ((ICoreObjectProvider)container).CoreObject;
            // Testing first turns an object without tag business logic into a null result instead
            // of the TableTag constructor's ArgumentException.
            return TableTag.BusinessLogic(tag) == null ? null : new TableTag(tag);
        }

        public IGlobalConstant ObtainGlobalConstant(ObjectContainer container)
        {
            ICoreObject constant = ((ICoreObjectProvider)container).CoreObject;
            // The same test as ObtainTag, so an object that passes can be wrapped either as a tag
            // or as a constant.
            return TableTag.BusinessLogic(constant) == null ? null : new TableGlobalConstant(constant);
        }

        public ITagTable ObtainTagTable(ObjectContainer container)
        {
            throw new NotSupportedException("No caller obtains tag tables here.");
        }

        /// <summary>The objects of the type that the tag tables of the scope's objects hold.</summary>
        private IEnumerable<ICoreObject> TableContent(Automation.ObjectFrame.Meta.TypeId typeId)
        {
            // Scope object → tables naming it as target → each table's content; deleted items,
            // other types and items without tag business logic are dropped. There is no
            // de-duplication, so a table reached from two scope objects contributes its items
            // twice. ToList fixes the result at call time.
            return m_ScopeObjects
                .SelectMany(owner => owner.GetLinkedObjects(TagTableData.InRelations.InverseTarget, GetLinkedObjectsFlags.GetDestObjects).Cast<ICoreObject>())
                .SelectMany(table => table.GetLinkedObjects(TagTableData.Content, GetLinkedObjectsFlags.GetDestObjects).Cast<ICoreObject>())
                .Where(item => !item.IsDeleted && item.GetObjectType().Id == typeId && TableTag.BusinessLogic(item) != null)
                .ToList();
        }

        #region Members no caller uses here

        public ITagTable CreateTagTable(string tagTableName) => throw new NotSupportedException();

        public IFilterFactory GetFilterFactory() => throw new NotSupportedException();

        public IFilterableTagCollection GetTags() => throw new NotSupportedException();

        public IGlobalConstantModifier GetGlobalConstantModifier(IGlobalConstant constant) => throw new NotSupportedException();

        public ITag GetTag(IEnumerable<TagPathElement> accessPath) => throw new NotSupportedException();

        public ITagCompileService GetTagCompileService(ISoftwareTarget softwareTarget) => throw new NotSupportedException();

        public ITagModifier GetTagModifier(ITag tag) => throw new NotSupportedException();

        public ITagStructureService GetTagStructureService(ITag tag) => throw new NotSupportedException();

        public ITagTableModifier GetTagTableModifier(ITagTable tagTable) => throw new NotSupportedException();

        public IFilterableTagTableCollection GetTagTables() => throw new NotSupportedException();

        public IValidationService GetValidationService() => throw new NotSupportedException();

        #endregion
    }
}
