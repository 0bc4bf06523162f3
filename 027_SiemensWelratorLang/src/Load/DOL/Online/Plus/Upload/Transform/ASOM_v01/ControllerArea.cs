/*
 * Fills an ES initializer with the data of a controller address area read from an AS object.
 * TransformAStoES first lets the base transformer handle common attributes. It then adds the
 * structure timestamp, interface description and line comments when they are present, picks an
 * address range and a remanence value from the object's RID, and finally gathers cross-reference
 * strings. AStoES is overridden so that the dispatcher's call goes straight to this method.
 */
using System.Collections.Generic;

using Managed = Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomTransform.ExpandoIE;
using Siemens.Welrator.Lang.CrossReference.Parsing.AsomReader;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic.Structures;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01
{
    class ControllerArea : Transformer<DataInterface>
    {
        public ControllerArea()
        {
            Parent = new DataInterface();
        }

        /// <summary>
        /// Bypasses the inherited AStoES and runs this class's TransformAStoES directly for every
        /// call that comes in from the Transformator.
        /// </summary>
        public override Managed.Error AStoES(IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator)
        {
            return TransformAStoES(splAsObject, esInitializer, transformator);
        }

        /// <summary>
        /// Transforms the attributes of the given ASOM data into the ES initializer structures.
        /// </summary>
        /// <param name="splAsObject">Content to transform</param>
        /// <param name="esInitializer">Transformation destination</param>
        /// <returns>OMS error struct of the transformation result</returns>
        internal override Managed.Error TransformAStoES(IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator)
        {
            Managed.Error omsError = new Managed.Error();

            // A missing transformator yields LOGIC_ERROR and missing data or initializer yields
            // NULL_POINTER; no attribute is set in any of these cases.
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

            // Common attributes are transformed in the base transformator.
            omsError = base.TransformAStoES(splAsObject, esInitializer, transformator);

            // A base failure stops the whole transformation, so none of the area-specific
            // attributes below is written.
            if (omsError.Failed)
                return omsError;

            // Retrieve common attributes of controller area
            omsError = splAsObject.GetAttribute(new uint[] { (uint)ASObject.eAttribute.Structure, (uint)ASO_StructureAttribute.Timestamp }, out ulong timestamp);

            if (omsError.Failed)
                return omsError;

            // The timestamp is read through the nested path Structure then Timestamp. It is stored
            // as structTimestamp, converted by ConvertPLCToESTime, only when the result has not
            // failed and its CompleteCode differs from 10.
            if (omsError.CompleteCode != 10)
            {
                esInitializer.SetAttributeValue(typeof(ITimestampData), "structTimestamp", timestamp.ConvertPLCToESTime());
            }

            // Retrieve the interface description
            (IDataAccessResult ret, byte[] interfaceDescription) = splAsObject.TryGetData<byte[]>((uint)ASObject.eAttribute.ProgramUnitDescription);

            if (ret.Failed)
                return ret.ToOmspError();

            // A missing ProgramUnitDescription attribute is not an error: the method continues and
            // simply leaves InterfaceDescription unset.
            Managed.Error omsInterfaceDescriptionError = ret.ToOmspError();
            if (omsInterfaceDescriptionError.CompleteCode != RuntimeEC.ATTRIBUTE_NOT_EXIST_WARNING)
                esInitializer.SetAttributeValue(typeof(IExpandoInformationData), "InterfaceDescription", interfaceDescription);


            // Retrieve the LineComments
            omsError = splAsObject.GetAttribute((uint)ASOM_v01.Interface.eAttribute.LineComments, out Managed.Value valLineComments);
            // The using disposes the native value on every path, including the early return on
            // failure.
            using (valLineComments)
            {
                if (omsError.Failed)
                {
                    return omsError;
                }

                if (omsError.CompleteCode != RuntimeEC.ATTRIBUTE_NOT_EXIST_WARNING)
                {
                    // The comment text is rebuilt from element key 1 of the sparse array using the
                    // comment dictionary; a null result leaves LineComments unset.
                    string lineComments = transformator.IfrManagerOnline.RecreateSparseArrayIFR(valLineComments, DictTypes.IdentCommentDict, 1);
                    if (lineComments != null)
                        esInitializer.SetAttributeValue(typeof(IExpandoInformationData), "LineComments", lineComments);
                }
            }

            // nType is a sentinel. It stays -1 for any RID outside the five cases below, and for
            // ME, P and EA objects whose remanence attribute is missing; PB and PN get 0 without
            // reading any attribute. For example, an ME object with Remanence 3 yields nType 3 and
            // AddressRange M, while an ME object lacking that attribute keeps -1 and ends the
            // method at the check below.
            int nType = -1;
            SimaticAddressRange addressRangeType = SimaticAddressRange.Other;

            // Retrieve specific attributes of controller area.
            switch (splAsObject.RID.RID)
            {
                case (uint) RID_DEM.PB:
                    addressRangeType = SimaticAddressRange.MPB;
                    nType = 0;
                    break;
                case (uint) RID_DEM.PN:
                    addressRangeType = SimaticAddressRange.IPN;
                    nType = 0;
                    break;
                case (uint) RID_DEM.ME:
                    addressRangeType = SimaticAddressRange.M;
                    // ME reads its remanence as a uint and casts it to int, while the P and EA
                    // cases below read ushort values that widen to int.
                    uint iRemanence;
                    (ret, iRemanence) = splAsObject.TryGetData<uint>((uint) ASO_M_Attribute.Remanence);

                    if (ret.Failed)
                        return ret.ToOmspError();

                    if (ret.ToOmspError().CompleteCode != RuntimeEC.ATTRIBUTE_NOT_EXIST_WARNING)
                        nType = (int) iRemanence;

                    break;
                case (uint) RID_DEM.P:
                    addressRangeType = SimaticAddressRange.PQPN;

                    ushort iRemanenceQb;
                    (ret, iRemanenceQb) = splAsObject.TryGetData<ushort>((uint) ASO_QPN_Attribute.Remanence);

                    if (ret.Failed)
                        return ret.ToOmspError();

                    if (ret.ToOmspError().CompleteCode != RuntimeEC.ATTRIBUTE_NOT_EXIST_WARNING)
                        nType = iRemanenceQb;

                    break;
                case (uint) RID_DEM.EA:
                    addressRangeType = SimaticAddressRange.QPB;

                    ushort iRemanenceIb;
                    (ret, iRemanenceIb) = splAsObject.TryGetData<ushort>((uint) ASO_QPB_Attribute.Remanence);

                    if (ret.Failed)
                        return ret.ToOmspError();

                    if (ret.ToOmspError().CompleteCode != RuntimeEC.ATTRIBUTE_NOT_EXIST_WARNING)
                        nType = iRemanenceIb;

                    break;
            }

            // Early exit for unhandled RIDs or a missing remanence: Remanence, AddressRange and
            // XRefInfo are not set. The returned error is the one from the LineComments read,
            // which may carry ATTRIBUTE_NOT_EXIST_WARNING.
            if (nType < 0)
                return omsError;


            esInitializer.SetAttributeValue(typeof(IExpandoInformationData), "Remanence", nType);
            esInitializer.SetAttributeValue(typeof(IExpandoInformationData), "AddressRange", addressRangeType);


            // Crossreference for addresses
            omsError = splAsObject.GetAttribute((uint) ASObject.eAttribute.ASOM_AttributeContexts, out Managed.Value valReferenceSource);
            using (valReferenceSource)
            {
                if (omsError.Failed)
                {
                    return omsError;
                }

                List<string> xRefParameter = new List<string>();
                if (omsError.CompleteCode != RuntimeEC.ATTRIBUTE_NOT_EXIST_WARNING)
                {
                    using (Managed.ArrayValueIterator itSource = new Managed.ArrayValueIterator())
                    {
                        omsError = itSource.SetIteratingValue(valReferenceSource);
                        if (omsError.Failed)
                        {
                            return omsError;
                        }
                        // Each array element is rebuilt through its own element key with the
                        // context dictionary, and null or empty results are dropped. For example,
                        // three elements of which one comes back empty give a list of two.
                        while (!itSource.Done())
                        {
                            string xRefSource = transformator.IfrManagerOnline.RecreateSparseArrayIFR(valReferenceSource, DictTypes.ASOMContextDict, itSource.ElementKey);
                            if (!string.IsNullOrEmpty(xRefSource))
                                xRefParameter.Add(xRefSource);

                            itSource.Next();
                        }
                    }
                }

                // XRefInfo is written only when at least one non-empty context string was found; a
                // missing contexts attribute leaves the list empty.
                if (xRefParameter.Count > 0)
                    esInitializer.SetAttributeValue(typeof(IExpandoInformationData), "XRefInfo", xRefParameter);

            }

            // On success the result is the error from the last call made: the iterator setup, or
            // the contexts read when that attribute is missing.
            return omsError;
        }
    }
}
