/*
 * Transformer over ASObjectSimple that uses a new ASObjectSimple as its Parent. Both its entry
 * point and its conversion override hand the work straight down to the inherited Transformer
 * logic.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class PlcProgramChange : Transformer<ASObjectSimple>
    {
        public PlcProgramChange()
        {
            this.Parent = new ASObjectSimple();
        }

        /// <summary>
        /// Forwards to this class's TransformAStoES override with the same arguments and returns
        /// its Error unchanged.
        /// </summary>
        public override Automation.OMSPlus.Managed.Error AStoES(Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject,
                                                                Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData esInitializer, IPlusTransformatorPrivate transformator)
        {
            return TransformAStoES(splAsObject, esInitializer, transformator);
        }

        /// <summary>
        /// Calls the base TransformAStoES with unchanged arguments and adds no checks or attribute
        /// writes of its own.
        /// </summary>
        internal override Automation.OMSPlus.Managed.Error TransformAStoES(Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject, Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData esInitializer, IPlusTransformatorPrivate transformator)
        {
            return base.TransformAStoES(splAsObject, esInitializer, transformator);
        }
    }
}
