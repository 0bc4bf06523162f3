namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    /// <summary>
    /// Block converter. It adds the working-memory resource attribute on top of the data interface
    /// conversion.
    /// </summary>
    internal class Block : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.Block
    {
        public Block()
        {
            this.Parent = new DataInterface();
        }

        /// <summary>
        /// Both inputs are checked before the base runs, so a null input returns InvalidInput and
        /// no attributes are written.
        /// </summary>
        internal override Automation.OMSPlus.Managed.Error TransformAStoES(Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject,
                                                                          Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData esInitializer, Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator.IPlusTransformatorPrivate transformator)
        {
            Siemens.Automation.OMSPlus.Managed.Error error = new Siemens.Automation.OMSPlus.Managed.Error();
            if (esInitializer == null)
            {
                error.CompleteCode = (int)Automation.OMSPlus.Managed.ErrorCode.InvalidInput;
                return error;
            }

            if (splAsObject == null)
            {
                error.CompleteCode = (int)Siemens.Automation.OMSPlus.Managed.ErrorCode.InvalidInput;
                return error;
            }

            // The base attributes must be set first. On failure the error returns early and the
            // resource attribute is skipped.
            error = base.TransformAStoES(splAsObject, esInitializer, transformator);
            if (error.Failed)
                return error;

            // The resource attribute is only read when the target device treats low-latency memory
            // as relevant.
            if (transformator.LoadContext.LoadContextData.MddServiceEdit.IecplLowLatencyWorkingMemory != 0)
            {
                // Item1 holds the read status and Item2 holds the value, which counts only when
                // the read succeeded.
                var valueGetResult = splAsObject.TryGetData<bool>((uint)EsRID.BlockUsesWA);
                // valueGetResult has the success state and the value
                var result = valueGetResult.Item1;
                bool blockUsesWA = valueGetResult.Item2;

                // A failed read other than NotSet aborts the conversion. A NotSet status means the attribute is
                // absent, and ResourceHandling is then left untouched.
                if (result.Failed && result.ToOmspError().Code != Siemens.Automation.OMSPlus.Managed.ErrorCode.NotSet)
                    return result.ToOmspError();

                // ignore the error we get if the block does not use WA at all.
                if (result.ToOmspError().Code != Siemens.Automation.OMSPlus.Managed.ErrorCode.NotSet)
                {
                    // All non-legacy blocks are by default executed on the *LOW* resource
                    esInitializer.SetAttributeValue(typeof(Lang.Model.Blocks.IGeneralBlockSourceData), "ResourceHandling",
                                                    blockUsesWA == true ?
                                                    Model.Blocks.ResourceType.PerformanceProfile1 :
                                                    Model.Blocks.ResourceType.Low);
                }
            }

            return error;
        }
    }
}
