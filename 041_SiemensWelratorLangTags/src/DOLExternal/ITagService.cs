namespace Siemens.Welrator.Lang.Tags.DOLExternal
{
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.Tags.DOLExternal.Compile;
    using Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Navigation;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Notification;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Structure;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;
    using Siemens.Welrator.Lang.Tags.DOLExternal.TagTable;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Validation;

    /// <summary>
    /// Main entry point for tags, global constants and tag tables. Each modifier and sub-service is
    /// obtained per object.
    /// </summary>
    public interface ITagService
    {
        ITagTable CreateTagTable(string tagTableName);

        /// <summary>
        /// Get <see cref="IFilterFactory"/> to add filter to your tags which are obtained
        /// using <see cref="ITagService.GetTags"/>.
        /// </summary>
        IFilterFactory GetFilterFactory();

        /// <summary>
        /// Changes to a constant go through this modifier; IGlobalConstant itself only has getters.
        /// </summary>
        IGlobalConstantModifier GetGlobalConstantModifier(IGlobalConstant constant);

        IFilterableGlobalConstantCollection GetGlobalConstants();

        /// <summary>
        /// Returns <see cref="ITag"/> which can be used to get the tag configurations.
        /// </summary>
        /// <param name="accessPath">
        /// Complete tag access path, eg. our tag is DEV1.Config.Intern.Alias and
        /// entire path required for creating TagPathElement. While creating <see cref="TagPathElement"/>,
        /// CreateTagByProgramUnit indicates whether to find the tag using our program units.
        /// </param>
        /// <returns>
        /// <see cref="ITag"/>.
        /// </returns>
        ITag GetTag(IEnumerable<TagPathElement> accessPath);

        /// <summary>
        /// Compile data is scoped to a software target, so each target needs its own service.
        /// </summary>
        ITagCompileService GetTagCompileService(ISoftwareTarget softwareTarget);

        /// <summary>
        /// Same pattern as for constants: ITag is read-only and all writes go through the modifier.
        /// </summary>
        ITagModifier GetTagModifier(ITag tag);

        INotificationService GetNotificationService();

        IFilterableTagCollection GetTags();

        ITagStructureService GetTagStructureService(ITag tag);

        ITagTableModifier GetTagTableModifier(ITagTable tagTable);

        IFilterableTagTableCollection GetTagTables();

        IValidationService GetValidationService();
    }
}
