/*
 * Supplies UI data for tags and global constants: an icon, a mark-state property adapter and a
 * core service looked up by type, each overloaded for both kinds.
 * ITagServiceFactory.CreateTagViewService creates it.
 */
namespace Siemens.Welrator.Lang.Tags.UILExternal
{
    using System.Drawing;

    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;

    public interface ITagViewService
    {
        Icon GetIcon(ITag tag);

        Icon GetIcon(IGlobalConstant globalConstant);

        IPropertyAdapter GetMarkStatePropertyAdapter(ITag tag);

        IPropertyAdapter GetMarkStatePropertyAdapter(IGlobalConstant globalConstant);

        TService GetCoreService<TService>(ITag tag)
            where TService : class;

        /// <summary>
        /// The parameter is named tag even though it takes a global constant.
        /// </summary>
        TService GetCoreService<TService>(IGlobalConstant tag)
            where TService : class;
    }
}
