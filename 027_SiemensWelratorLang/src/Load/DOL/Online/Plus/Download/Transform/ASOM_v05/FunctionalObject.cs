/*
 * Extends the functional-object transformer so that, after the base transform has written its
 * data, it also writes the block's encrypted long-constants artifact. TransformEStoAS checks its
 * arguments and casts the writer. It runs the base transform, then asks GetLongConstantsEncrypted
 * for the bytes and passes them to IFunctionalObjectWriter. The helper finds the block behind the
 * engineering object and reads the artifact from its active binary type. For advanced-simulation
 * downloads, it first makes sure that a simulation binary exists.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v05;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class FunctionalObject : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.FunctionalObject
    {
        public FunctionalObject()
        {
            Parent = new Block();
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));

            // The cast is checked before the base transform runs, so a writer of the wrong type
            // throws without writing anything.
            var writer = Guard.ThrowIfArgumentIsNotOfType<IFunctionalObjectWriter>(simpleWriter, nameof(simpleWriter));
            // The base transform runs first. If it fails, the long constants are never read or
            // written.
            var dataAccessResult = base.TransformEStoAS(esObject, simpleWriter, transformator);
            if (dataAccessResult.Failed)
            {
                return dataAccessResult;
            }

            byte[] encryptedLongConstantsData;
            (dataAccessResult, encryptedLongConstantsData) = GetLongConstantsEncrypted(esObject, transformator);
            // The write happens only on success. On failure, the error from
            // GetLongConstantsEncrypted is returned as it is.
            if (!dataAccessResult.Failed)
            {
                return writer.SetLongConstantsEncrypted(encryptedLongConstantsData);
            }

            return dataAccessResult;
        }

        private static (IDataAccessResult DataAccessResult, byte[] EncryptedLongConstantsData)
            GetLongConstantsEncrypted(ICoreObject esObject, Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.ILoadContextWithoutOms transformator)
        {
            // The explicit cast throws if a non-null object is not an IBlock. A null lookup result
            // stays null and is handled next.
            var block = (IBlock)IecplUtilities.GetIECPLObject(esObject);
            if (block == null)
            {
                return (DataAccessResult.FromOmspErrorCode(Siemens.Automation.OMSPlus.Managed.ErrorCode.ErrEnumerationElementNoDefinition), null);
            }

            var multiBinaryTransformHandling = new MultiBinaryTransformHandling(block, transformator.PlcDownloadInformation);

            // Advanced-simulation downloads need an AdvancedSimulation binary. Without one the
            // transform fails with a target-not-supported error instead of falling back to another
            // binary.
            if (transformator.PlcDownloadInformation.IsAdvancedSimulationDownload)
            {
                if (!multiBinaryTransformHandling.HasBinary(PlusBinaryType.AdvancedSimulation))
                {
                    return (DataAccessResult.FromOmspErrorCode(Siemens.Automation.OMSPlus.Managed.ErrorCode.ErrAdvancedSimulationNotSupportedByTarget), null);
                }
            }

            // Reads the EncryptedLongConstantsData artifact from whichever binary type is active.
            // The result is always reported as a success, whatever bytes come back.
            var versionHash = multiBinaryTransformHandling.GetBinaryArtifact(
                multiBinaryTransformHandling.GetActiveBinaryType(),
                PlusBinaryArtifacts.EncryptedLongConstantsData);
            return (DataAccessResult.Success(), versionHash);
        }
    }
}
