using System;
using System.Linq;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Features;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Managed = Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Structures;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01
{
    /// <summary>
    /// This is the root of the converter chain. The null parent means no further step runs after
    /// it.
    /// </summary>
    class ASObjectSimple : Transformer<ASObjectSimple>
    {
        public ASObjectSimple()
        {
            Parent = null;
        }

        /// <summary>
        /// Transforms the name and the timestamps of the given ASOM data into the ES initializer structures.
        /// </summary>
        /// <param name="splAsObject">Content to transform</param>
        /// <param name="esInitializer">Transformation destination</param>
        /// <returns>OMS error struct of the transformation result</returns>
        internal override Managed.Error TransformAStoES(IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator)
        {
            Managed.Error omsError = new Managed.Error();

            if (transformator == null)
            {
                omsError.CompleteCode = RuntimeEC.LOGIC_ERROR;
                return omsError;
            }

            if (esInitializer == null)
            {
                omsError.CompleteCode = RuntimeEC.NULL_POINTER;
                return omsError;
            }

            if (splAsObject == null)
            {
                omsError.CompleteCode = RuntimeEC.NULL_POINTER;
                return omsError;
            }

            // The name is set before the timestamp read, so it stays on the initializer even if
            // that read later fails.
            esInitializer.SetAttributeValue(typeof(ICoreAttributes), "Name", splAsObject.Name);

            // Retrieve the data from the AS content object.
            (IDataAccessResult ret, DateTime modified) = splAsObject.TryGetData<DateTime>((uint)ASObject.eAttribute.Modified);

            // Only hard failures stop the conversion. The attribute-missing warning passes through
            // to the next check.
            if (ret.Failed)
                return ret.ToOmspError();

            // If there are any modifications, the LoadRelevantModified attribute is overwritten, if not it will be taken from the project.
            if (ret.ToOmspError().Code != Managed.ErrorCode.ATTRIBUTE_NOT_EXIST_WARNING)
            {
                // Modified and LoadRelevantModified both get the device time, so after an upload
                // they agree.
                esInitializer.SetAttributeValue(typeof(ITimestampData), "Modified", modified);
                esInitializer.SetAttributeValue(typeof(ITimestampData), "LoadRelevantModified", modified);

                // OB interface need modified date for the TMSTAMP functions.
                if (splAsObject.IsClass((uint)RID_DEM.ES_PROG_OB_SHAPE)) 
                    esInitializer.SetAttributeValue(typeof(IOrganizationBlockEventDataAttributes), "LastModified", modified);
            }
            // The result is always the fresh success value here, even when the timestamp was
            // missing.
            return omsError;
        }
    }
}
