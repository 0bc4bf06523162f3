/*
 * Transfers an AS object's modification time and its PLC content information into an ES
 * initializer. TransformAStoES stores Modified as structTimestamp when that attribute is present.
 * It then reads the PlcContentInformation value and, if it exists, wraps it in a PlcContentStore;
 * the load context's content factory builds from that store the object stored as PlcContentInfo.
 * AStoES is overridden to call TransformAStoES directly, and the constructor installs a new
 * SWObject as Parent.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Automation.OMSPlus.Managed;
using Managed = Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SymbolIntegration;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02
{
    class PlcContentInfo : Transformer<SWObject>
    {
        public PlcContentInfo()
        {
            Parent = new SWObject();
        }

        /// <summary>
        /// Every dispatcher call is routed to this class's TransformAStoES instead of the inherited
        /// AStoES.
        /// </summary>
        public override Managed.Error AStoES(IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator)
        {
            return TransformAStoES(splAsObject, esInitializer, transformator);
        }

        /// <summary>
        /// Transforms the content if the corresponding ASOM data into ES initializer structures.
        /// Replacement method for lse_asword::OMS_Upload::FillAny_structTimestamp
        /// and lse_asword::OMS_Upload::FillAny_PlcContentInfo.
        /// </summary>
        /// <param name="splAsObject ">Content to transform</param>
        /// <param name="esInitializer ">Transformation destination</param>
        /// <returns>OMS error struct of the transformation result</returns>
        internal override Managed.Error TransformAStoES(IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator)
        {
            Managed.Error omsError = new Managed.Error();

            // A null transformator gives LOGIC_ERROR, and a null data object or initializer gives
            // NULL_POINTER, before any attribute is read.
            if (transformator == null)
            {
                omsError.CompleteCode = RuntimeEC.LOGIC_ERROR;
                return omsError;
            }

            if (splAsObject == null)
            {
                omsError.CompleteCode = RuntimeEC.NULL_POINTER;
                return omsError;
            }

            if (esInitializer == null)
            {
                omsError.CompleteCode = RuntimeEC.NULL_POINTER;
                return omsError;
            }

            // Retrieve the data from the AS content object.
            (IDataAccessResult ret, DateTime modified) = splAsObject.TryGetData<DateTime>((uint)ASObject.eAttribute.Modified);

            if (ret.Failed)
                return ret.ToOmspError();

            // A missing Modified attribute only skips structTimestamp; unlike ASObjectSimple, this
            // method does not write Modified or LoadRelevantModified.
            Managed.Error omsTimeAttributeError = ret.ToOmspError();
            if (omsTimeAttributeError.Code != Managed.ErrorCode.ATTRIBUTE_NOT_EXIST_WARNING)
                // Set the retrieved values in the element server object.
                esInitializer.SetAttributeValue(typeof(ITimestampData), "structTimestamp", modified);

            Managed.Value valObject = new Managed.Value();

            // Retrieve the plc content info object
            omsError = splAsObject.GetAttribute((uint)ASObject.eAttribute.PlcContentInformation, out valObject);
            // valObject is disposed when this block ends, on the success path and on both early
            // returns.
            using (valObject)
            {
                if (omsError.Failed)
                {
                    return omsError;
                }

                // Only an existing PlcContentInformation attribute produces a content object; a
                // missing one leaves PlcContentInfo unset and its warning becomes the return
                // value.
                if (omsError.CompleteCode != RuntimeEC.ATTRIBUTE_NOT_EXIST_WARNING)
                {
                    // The factory comes from the transformator's load context; without one the
                    // method returns INVALID_OBJECT_HANDLE_ERROR and PlcContentInfo stays unset.
                    VelvoTroContentFactory plcContentFactory = transformator.LoadContext.PlcContentFactory;
                    VelvoTroContentStore plcContentStore = new PlcContentStore(valObject);

                    if (plcContentFactory == null)
                    {
                        return new Managed.Error(RuntimeEC.INVALID_OBJECT_HANDLE_ERROR);
                    }

                    esInitializer.SetAttributeValue(typeof(IExpandoInformationData), "PlcContentInfo", plcContentFactory.CreatePlcContent(plcContentStore));
                }
            }

            return omsError;
        }
    }
}
