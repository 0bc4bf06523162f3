/*
 * Reuses the v10 QArea and gives it a ControllerArea parent, created with the string QArea to
 * match the class name.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.AsomCompiler.ECPLOnlineObject;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.AsomLoading;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    class QArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10.QArea
    {
        public QArea() : base()
        {
    		// Each new QArea builds its own ControllerArea, so no parent object is shared between
    		// instances.
    		this.Parent = new ControllerArea("QArea");
        }
    }
}
