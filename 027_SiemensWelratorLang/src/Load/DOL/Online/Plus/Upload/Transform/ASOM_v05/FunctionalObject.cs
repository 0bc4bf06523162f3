/*
 * Puts null checks in front of the ASOM_v04 FunctionalObject conversion and sets Parent to a new
 * Block when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class FunctionalObject : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.FunctionalObject
    {
        public FunctionalObject()
        {
            this.Parent = new Block();
        }

        /// <summary>
        /// The inputs are checked in a fixed order: transformator, then splAsObject, then
        /// esInitializer. The method returns at the first null without calling the base. If all
        /// three are null, the result is therefore NoTransformatorObject and not InvalidInput.
        /// </summary>
        internal override Automation.OMSPlus.Managed.Error TransformAStoES(
            Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject,
            Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData esInitializer,
            Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator.IPlusTransformatorPrivate transformator)
        {
            Siemens.Automation.OMSPlus.Managed.Error error = new Siemens.Automation.OMSPlus.Managed.Error();

            if (transformator == null)
            {
                error.CompleteCode = (int)Siemens.Automation.OMSPlus.Managed.ErrorCode.NoTransformatorObject;
                return error;
            }

            if (splAsObject == null)
            {
                error.CompleteCode = (int)Automation.OMSPlus.Managed.ErrorCode.InvalidInput;
                return error;
            }

            if (esInitializer == null)
            {
                error.CompleteCode = (int)Automation.OMSPlus.Managed.ErrorCode.InvalidInput;
                return error;
            }

            // Once all three inputs are present, the Error from the base conversion is returned as
            // it is, whether it failed or not.
            error = base.TransformAStoES(splAsObject, esInitializer, transformator);

            return error;
        }
    }
}
