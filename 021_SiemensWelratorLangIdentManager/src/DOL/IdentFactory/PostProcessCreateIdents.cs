using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Symbols.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem.TypeLevel;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplTags;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory {
    sealed class PostProcessCreateIdents : IdentVisitorBase {
        public override void Visit_SimpleAccess(ISimpleAccess ident) {
            // The cast assumes every simple access visited here is the concrete SimpleAccess type;
            // any other implementation throws InvalidCastException.
            var id = (SimpleAccess)ident;
            IImTag tag =null;
            if (id.TagRef !=null)
            {
                tag= ImTagFactory.GetImTag(id.TagRef, id.TagService);
            }
            // A null tag is still validated, so a simple access without a tag reference is judged
            // by its strategy as well. On any reported change, the ident falls back to its
            // temporary state, as the tag handler does.
            if (id.Strategy.ValidateTagLink(tag) != IdentChangeTypes.None) {
                id.IdentState = id.TempIdentState;
            }
        }
    }
}
