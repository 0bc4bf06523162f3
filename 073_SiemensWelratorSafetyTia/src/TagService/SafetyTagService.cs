/*
 * Reads tags and user constants for a CPU or tag table from the tag service of the aliased Tags041
 * assembly and converts them into safety object model objects. Each public call builds a new tag
 * service scoped to the target's core object, using the factory registered in OnPostAttach. Global
 * constants become user constants through a new SafetyTagServiceFactory. Tags are turned into core
 * objects with the legacy resolver and kept only if the failsafe object factory can wrap them.
 * CreateUserConstants and CreateTags return lazy sequences, so conversion happens when the caller
 * enumerates them.
 */
extern alias Tags041;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using ISplTagService = Tags041::Siemens.Welrator.Lang.Tags.DOLExternal.ITagService;
using ISplTagServiceFactory = Tags041::Siemens.Welrator.Lang.Tags.DOLExternal.ITagServiceFactory;

namespace Siemens.Welrator.Safety.Tia.TagService
{
    /// <summary>
    ///     Implementation of safety specific <see cref="ITagService" /> methods.
    /// </summary>
    internal class SafetyTagService : AbstractDlc, ISafetyTagService
    {
        #region Constants

        /// <summary>
        /// This identifier is used only to register the external tag service factory in
        /// OnPostAttach.
        /// </summary>
        private const string TagServiceDLC = "ITagServiceFactory-6A850F56-L47D-M214-AC3F-A936E1BE2BC2";

        #endregion Constants

        #region Construction

        private SafetyTagService()
        {
        }

        #endregion Construction

        #region Overrides_of_AbstractDlc

        /// <inheritdoc />
        protected override void OnPostAttach()
        {
            Register<ISplTagServiceFactory>(TagServiceDLC);
        }

        #endregion Overrides_of_AbstractDlc

        #region Private_Properties

        private ISplTagService GetTagService(ICoreObject targetCoreObject)
        {
            // Each call creates a new core-object-based scope for the target and a tag service for
            // it, and nothing is cached.
            return Resolve<ISplTagServiceFactory>()
                .CreateTagService(
                    Tags041::Siemens.Welrator.Lang.Tags.LegacySupport.TargetScope.CreateCoreObjectBasedScope(targetCoreObject)
                );
        }

        #endregion Private_Properties

        #region Private_Methods

        private ISafetyTagServiceFactory GetSafetyTagServiceFactory()
        {
            // A new factory over this DLC's container is made per call. Through
            // CreateUserConstants, that means one factory per converted constant.
            return new SafetyTagServiceFactory(ServiceContainer);
        }

        #endregion Private_Methods

        #region ISafetyTagService Members

        /// <inheritdoc />
        public IEnumerable<Interface.FOM.IUserConstant> GetAllUserConstants(Interface.FOM.IUnspecificCpu targetCpu)
        {
            ISplTagService splTagService = GetTagService(targetCpu.ExtractEncapsulatedCoreObject());

            // The global constants are converted lazily, so each enumeration of the result
            // converts them again.
            return CreateUserConstants(splTagService.GetGlobalConstants());
        }

        /// <inheritdoc />
        /// <remarks>
        /// The method is marked as 'obsolete' because of using the Legacy CoreObjectResolver from SPL
        /// </remarks>
        [System.Obsolete("The method is marked as 'obsolete' because of using the Legacy CoreObjectResolver from SPL")]
        public IEnumerable<Interface.FOM.ITag> GetAllTags(Interface.FOM.IUnspecificCpu targetCpu)
        {
            ISplTagService splTagService = GetTagService(targetCpu.ExtractEncapsulatedCoreObject());

            return CreateTags(splTagService.GetTags());
        }

        /// <inheritdoc />
        /// <remarks>
        /// The method is marked as 'obsolete' because of using the Legacy CoreObjectResolver from SPL
        /// </remarks>
        [System.Obsolete("The method is marked as 'obsolete' because of using the Legacy CoreObjectResolver from SPL")]
        public IEnumerable<ICoreObject> GetTagsByUDTName(ICoreObject targetCoreObject, string udtName, bool returnOnlyUsedTags)
        {
            ISplTagService splTagService = GetTagService(targetCoreObject);

            // The type filter always applies, and the used-tag filter is added only when
            // returnOnlyUsedTags is true. ToList collects the filtered tags before they are
            // converted.
            var filteredTags =
                returnOnlyUsedTags
                    ? splTagService.GetTags().FilterByType(udtName).FilterByTagIsUsed().ToList()
                    : splTagService.GetTags().FilterByType(udtName).ToList();

            var tags = new List<ICoreObject>();
            foreach (var t in filteredTags)
            {
                // Every filtered tag is added as resolved, with no null filtering, unlike
                // CreateTags.
                ICoreObject tag = Tags041::Siemens.Welrator.Lang.Tags.LegacySupport.CoreObjectResolver.ToCoreObject(t);
                tags.Add(tag);
            }

            return tags;
        }

        /// <inheritdoc />
        public IEnumerable<Interface.FOM.IUserConstant> GetUserConstants(Interface.FOM.ITagtable tagTable)
        {
            // Single throws when no table, or more than one table, has the requested name. The
            // name comparison is string.Equals, which is ordinal and case-sensitive.
            Tags041::Siemens.Welrator.Lang.Tags.DOLExternal.TagTable.ITagTable splTagTable =
                GetTagService(tagTable.Cpu.ExtractEncapsulatedCoreObject())
                    .GetTagTables()
                    .Single(t => t.Name.Equals(tagTable.Name));

            return CreateUserConstants(splTagTable.GetGlobalConstants());
        }

        #endregion ISafetyTagService Members

        #region Private_Methods

        private IEnumerable<Interface.FOM.IUserConstant> CreateUserConstants(
            IEnumerable<Tags041::Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst.IGlobalConstant> globalConstantTags)
        {
            // Select is deferred, so constants are converted, and factories created, each time the
            // result is enumerated.
            return globalConstantTags.Select(t =>
                GetSafetyTagServiceFactory().CreateUserConstant(t)
            );
        }

        private IEnumerable<Interface.FOM.ITag> CreateTags(
            IEnumerable<Tags041::Siemens.Welrator.Lang.Tags.DOLExternal.Tag.ITag> splTags)
        {
            // Conversion has two stages: each tag is resolved to a core object, then wrapped as
            // ITag. Wrapping failures become null and are dropped. For example, 5 tags of which 2
            // cannot be wrapped yield 3 results.
            return splTags.Select(t => Tags041::Siemens.Welrator.Lang.Tags.LegacySupport.CoreObjectResolver.ToCoreObject(t))
                .Select(t =>
                {
                    if (!FailsafeObjectFactory.TryCreate(t, out Interface.FOM.ITag tag))
                    {
                        return null;
                    }

                    return tag;
                })
                .Where(t => t != null);
        }

        #endregion Private_Methods
    }
}
