/*
 * Registered by the v02 Transformator under the ProgUnitInstanceMapping info RID, this transformer
 * installs a v02 SWObject as Parent. It sends AStoES straight to TransformAStoES, which it
 * inherits unchanged from Transformer<SWObject>.
 */
using Siemens.Automation.OMSPlus.Managed;
using Managed = Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02
{
    class TypeInstanceMapping : Transformer<SWObject>
    {
        public TypeInstanceMapping()
        {
            Parent = new SWObject();
        }

        public override Managed.Error AStoES(IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator)
        {
            return TransformAStoES(splAsObject, esInitializer, transformator);
        }
    }
}
