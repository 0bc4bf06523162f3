using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// The user constants auto-completion offers: the constants of the tag tables below the root, as tags.
    /// </summary>
    internal class ConstantSource : BrowsableDataSource<IBLTag>
    {
        public ConstantSource(ICoreObject controllerTarget)
            : base(controllerTarget)
        {
        }

        public ConstantSource(ISplSwUnit splUnit)
            : base(splUnit)
        {
        }

        protected override string[] RelationNames => new[] { "Constants" };

        protected override IDataCollection<IBLTag> GetCollection(IBrowsableCollection collection)
        {
            return new BLTagCollection(collection);
        }
    }
}
