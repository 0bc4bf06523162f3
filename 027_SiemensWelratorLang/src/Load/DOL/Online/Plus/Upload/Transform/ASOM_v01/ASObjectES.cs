/*
 * Copies ES identification data stored on an AS object into an ES initializer. TransformAStoES
 * checks its three arguments and reads the compressed IdentES byte attribute. It decompresses that
 * attribute with the transformator's online IFR manager and the IdentES dictionary. The
 * transformator then splits the buffer into attributes grouped by interface type plus custom
 * initializers, and both are copied into the initializer. The constructor installs a new
 * ASObjectSimple as Parent.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Managed = Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01
{
    class ASObjectES : Transformer<ASObjectSimple>
    {
        public ASObjectES()
        {
            Parent = new ASObjectSimple();
        }

        /// <summary>
        /// Transforms the ES identification buffer of the given ASOM data into the ES initializer structures.
        /// </summary>
        /// <param name="splAsObject">Content to transform</param>
        /// <param name="esInitializer">Transformation destination</param>
        /// <returns>OMS error struct of the transformation result</returns>
        internal override Managed.Error TransformAStoES(IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator)
        {
            Managed.Error omsError = new Managed.Error();

            // The transformator is checked first and reports LOGIC_ERROR; a null data object or
            // initializer reports NULL_POINTER, and in each of these cases nothing is written to
            // the initializer.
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

            // Retrieve the compressed ES identification buffer.
            (IDataAccessResult ret, byte[] compressedIdent) = splAsObject.TryGetData<byte[]>((uint)ASObject.eAttribute.IdentES);

            // A failed read is returned as an OMS error before anything is decompressed or
            // written.
            if (ret.Failed)
                return ret.ToOmspError();

            byte[] identBuffer = transformator.IfrManagerOnline.UncompressByteArray(DictTypes.IdentESDict, compressedIdent);

            PEDictionary<Type, PEDictionary<string, object>> attributesByType;
            IEnumerable<ICustomObjectInitializer> customInitializers;
            ((IPlusAbstractTransformatorPrivate)transformator).GetIdentESFromBuffer(identBuffer, out attributesByType, out customInitializers);

            // Each combination of interface type, attribute name and value is written in turn; a
            // type whose attribute dictionary is empty contributes nothing.
            foreach (KeyValuePair<Type, PEDictionary<string, object>> typeAttributes in attributesByType)
            {
                foreach (KeyValuePair<string, object> attribute in typeAttributes.Value)
                {
                    esInitializer.SetAttributeValue(typeAttributes.Key, attribute.Key, attribute.Value);
                }
            }

            // Custom initializers are optional: a null sequence skips this call, while the
            // attributes above have already been set.
            if (customInitializers != null)
                esInitializer.AddCustomInitializers(customInitializers);

            // On success the default Error created at the start is returned unchanged.
            return omsError;
        }
    }
}
