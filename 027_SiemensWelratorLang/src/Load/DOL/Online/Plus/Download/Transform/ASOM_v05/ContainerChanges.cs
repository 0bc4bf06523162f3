/*
 * Converts an engineering object into a container-changes record for the target by writing one
 * object signature built from the global software checksum fingerprint. EStoAS hands the call to
 * TransformEStoAS. That method checks its arguments and gets the raw bytes from
 * GetCheckSumRawData. It then stores them under key 1 through an IContainerChangesWriter.
 * GetCheckSumRawData is static and internal, so other code can ask for the same bytes without
 * writing anything.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v05;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.GlobalChecksum;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class ContainerChanges : Transformer<ASObjectSimple>
    {
        public ContainerChanges()
        {
            Parent = new ASObjectSimple();
        }

        /// <summary>
        /// Public entry point. It adds no logic, so the checks and the write all happen in
        /// TransformEStoAS.
        /// </summary>
        public override IDataAccessResult EStoAS(ICoreObject esObject, IASObjectSimpleWriter writer, Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.ILoadContextWithoutOms transformator)
            => TransformEStoAS(esObject, writer, transformator);

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));

            // The writer must be an IContainerChangesWriter; any other IASObjectSimpleWriter
            // throws here before any data is read.
            var writer = Guard.ThrowIfArgumentIsNotOfType<IContainerChangesWriter>(simpleWriter, nameof(simpleWriter));

            var (dataAccessResult, rawFingerprintData) = GetCheckSumRawData(esObject, transformator);
            // On failure the byte array is null, so the method returns the error and never calls
            // the writer.
            if (dataAccessResult.Failed)
            {
                return dataAccessResult;
            }

            // There is only one signature entry, keyed 1. Its value is either the fingerprint
            // bytes or, when checksum evaluation is off, eight zero bytes.
            var objectSignatureRawLocks = new Dictionary<uint, byte[]>
            {
                { 1, rawFingerprintData },
            };
            return writer.SetObjectsSignature(objectSignatureRawLocks);
        }

        /// <summary>
        /// Returns a result and a byte array as a pair. The array is non-null only when the result
        /// is a success.
        /// </summary>
        internal static (IDataAccessResult DataAccessResult, byte[] RawFingerprintData) GetCheckSumRawData(
            ICoreObject esObject,
            Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.ILoadContextWithoutOms transformator)
        {
            var isGlobalChecksumValid = transformator.IsGlobalCheckSumValid();

            if (!isGlobalChecksumValid)
            {
                // evaluation of global checksum disabled
                return (DataAccessResult.Success(), Enumerable.Repeat((byte)0, 8).ToArray());
            }

            var fingerprintFeature = esObject.GetService<IFingerprintContainer>();
            if (fingerprintFeature is null)
            {
                // Enumeration element not found.
                return (DataAccessResult.FromOmspErrorCode(Siemens.Automation.OMSPlus.Managed.ErrorCode.ErrEnumerationElementNoDefinition), null);
            }

            var fingerprintGlobalSwChecksum = fingerprintFeature.TryGetFingerprint(GlobalSWChecksumHelper.s_GlobalSWChecksumId);
            // The null-conditional makes a missing fingerprint fail the first test. For example,
            // if TryGetFingerprint returns null, null != true holds and the check short-circuits
            // before IsValid or RawData is touched. A fingerprint that is disabled, invalid, or
            // has no raw data takes the same error path.
            if (fingerprintGlobalSwChecksum?.IsEnabled != true || !fingerprintGlobalSwChecksum.IsValid || fingerprintGlobalSwChecksum.RawData is null)
            {
                // Fingerprint not found
                return (DataAccessResult.FromOmspErrorCode(Siemens.Automation.OMSPlus.Managed.ErrorCode.ErrChecksumCCNotFound), null);
            }

            return (DataAccessResult.Success(), fingerprintGlobalSwChecksum.RawData);
        }
    }
}
