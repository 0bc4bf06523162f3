/*
 * Reuses the v10 MArea and gives it a ControllerArea parent, created with a string equal to the
 * class name.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.AsomCompiler.ECPLOnlineObject;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.AsomLoading;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    class MArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10.MArea
    {
        public MArea() : base()
        {
    		// The name string is written out literally, so renaming the class leaves this string
    		// as it is.
    		this.Parent = new ControllerArea("MArea");
        }
    }
}
