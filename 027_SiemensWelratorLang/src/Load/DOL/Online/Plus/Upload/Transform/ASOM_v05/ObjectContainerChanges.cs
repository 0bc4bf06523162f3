/*
 * Transformer over ASObjectSimple that uses a new ASObjectSimple as its Parent and whose entry
 * point runs the inherited conversion directly.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class ObjectContainerChanges : Transformer<ASObjectSimple>
    {
        public ObjectContainerChanges()
        {
            this.Parent = new ASObjectSimple();
        }

        /// <summary>
        /// Passes all three arguments unchanged to TransformAStoES and returns its Error, without
        /// checking any argument here.
        /// </summary>
        public override Automation.OMSPlus.Managed.Error AStoES(Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject,
                                                                Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData esInitializer, IPlusTransformatorPrivate transformator)
        {
            return TransformAStoES(splAsObject, esInitializer, transformator);
        }
    }
}
