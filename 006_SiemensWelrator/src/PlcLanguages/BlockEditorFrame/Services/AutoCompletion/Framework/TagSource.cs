/*
 * Supplies PLC tags to auto-completion through the "Tags" relation, with the browsed collection
 * wrapped in a BLTagCollection of IBLTag.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// The PLC tags auto-completion offers: the tags of the tag tables below the root.
    /// </summary>
    internal class TagSource : BrowsableDataSource<IBLTag>
    {
        /// <summary>
        /// Roots the source at a controller target.
        /// </summary>
        public TagSource(ICoreObject controllerTarget)
            : base(controllerTarget)
        {
        }

        /// <summary>
        /// Roots the source at an ISplSwUnit instead of a whole controller target.
        /// </summary>
        public TagSource(ISplSwUnit splUnit)
            : base(splUnit)
        {
        }

        /// <summary>
        /// ConstantSource uses the same wrapper, so this relation name alone separates tags from
        /// constants.
        /// </summary>
        protected override string[] RelationNames => new[] { "Tags" };

        protected override IDataCollection<IBLTag> GetCollection(IBrowsableCollection collection)
        {
            return new BLTagCollection(collection);
        }
    }
}
