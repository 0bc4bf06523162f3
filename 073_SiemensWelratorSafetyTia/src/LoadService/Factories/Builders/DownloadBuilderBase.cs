using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.LoadService.Exceptions;

using CompositeName = Siemens.Welrator.SystemDiagnosis.Basics.CompositeName;
using IFailsafeDevice = Siemens.Welrator.Hwcn.IFailsafeDevice;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    /// <summary>
    ///     Precursor of any builder.
    /// </summary>
    internal abstract partial class DownloadBuilderBase : BuilderBase
    {
        #region Interface

        /// <summary>
        ///     Gets a value indicating whether this builder is able to build a load handler.
        /// </summary>
        /// <param name="existingLoadHandlers">Already existing load handlers.</param>
        /// <param name="loadServiceData">The load service data.</param>
        /// <returns>
        ///     Indicates whether this builder is able to build a load handler.
        /// </returns>
        public override bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ILoadServiceData loadServiceData)
        {
            // Null arguments throw instead of returning false, so a caller cannot mistake bad
            // input for "not applicable".
            if (existingLoadHandlers == null)
            {
                throw new ArgumentNullException(nameof(existingLoadHandlers));
            }

            if (loadServiceData == null)
            {
                throw new ArgumentNullException(nameof(loadServiceData));
            }

            // Checks run in order and stop at the first failure: source, then object kinds, then
            // conflicts with existing handlers, and only then the per-class check, which calls the
            // classifier and builds the block folder set.
            if (!CanHandleDownloadSource(loadServiceData))
            {
                return false;
            }

            if (!CanHandleObjectsToLoad(loadServiceData))
            {
                return false;
            }

            // A device that already has a download handler is refused, so one offline device never
            // gets two concurrent downloads.
            if (HasIncompatibleRelationToExistingLoadHandler(existingLoadHandlers, loadServiceData.OfflineTargetDevice))
            {
                return false;
            }

            return CanHandleFailsafeObjectsToLoad(loadServiceData);
        }

        /// <summary>
        ///     Checks whether the builder can handle the contained object definitions as well.
        /// </summary>
        /// <param name="loadServiceData">The data to check.</param>
        protected virtual bool CanHandleFailsafeObjectsToLoad(ILoadServiceData loadServiceData)
        {
            // These values are nullable and are passed to IsObjectToLoad unchanged; each builder
            // decides what an unknown result means.
            var allFailsafeItemsFailedCompileCheck = Classifier.IsWorkspaceCompileCheckFailedForAllFailsafeElements(loadServiceData.Options);
            var allFailsafeItemsPassedCompileCheck = Classifier.IsWorkspaceCompileCheckPassedForAllFailsafeElements(loadServiceData.Options);

            // A set is built once so that each object class does not have to scan the block
            // containers again.
            ISet<ICoreObject> blockFolders = new HashSet<ICoreObject>(FBlockLogic.GetFBlockContriners(loadServiceData.OfflineTargetDevice, true));

            // Every predominant object class must be accepted; an empty sequence makes All return
            // true.
            return PredominateObjectClasses(loadServiceData).All(objectClass => IsObjectToLoad(objectClass, blockFolders, allFailsafeItemsFailedCompileCheck, allFailsafeItemsPassedCompileCheck));
        }

        /// <summary>
        ///     Gets a value indicating whether the contained object definition clarifies this builder.
        /// </summary>
        /// <param name="objectClass">The classifiable object class</param>
        /// <param name="blockFolders">A set of block folders which contain failsafe blocks.</param>
        /// <param name="allFailsafeItemsFailedCompileCheck">Indicates whether all failsafe elements failed a compile check.</param>
        /// <param name="allFailsafeItemsPassedCompileCheck">Indicates whether all failsafe elements passed a compile check.</param>
        /// <exception cref="BadAssemblerArgumentException">Assembler argument(s) are bad.</exception>
        /// <exception cref="BadLoadServiceData">Assembler argument(s) are bad.</exception>
        protected abstract bool IsObjectToLoad(IObjectClass objectClass, ISet<ICoreObject> blockFolders, bool? allFailsafeItemsFailedCompileCheck, bool? allFailsafeItemsPassedCompileCheck);

        /// <summary>
        ///     Gets a value indicating whether the input device is acceptable.
        /// </summary>
        /// <param name="existingLoadHandlers">Already existing load handlers.</param>
        /// <param name="offlineDevice">The device to check.</param>
        protected override bool HasIncompatibleRelationToExistingLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ICoreObject offlineDevice)
        {
            // Only existing download handlers count, matched by reference equality on the offline
            // target device; upload handlers for the same device do not block a download.
            return existingLoadHandlers.Any(element => element.Value is IFailsafeDownload && offlineDevice == element.Value.OfflineTargetDevice);
        }
        #endregion
    }
}
