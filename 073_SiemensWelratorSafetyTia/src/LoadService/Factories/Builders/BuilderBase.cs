using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.LoadService.Exceptions;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    /// <summary>
    ///     Precursor of all builders.
    /// </summary>
    internal abstract class BuilderBase
    {
        #region Identification

        /// <summary>
        ///     Gets the classifier to use.
        /// </summary>
        protected Interfaces.IClassifier Classifier { get; }

        /// <summary>
        ///     Gets the load service business logic factory.
        /// </summary>
        protected ILoadServiceBLFactory LoadServiceBlFactory { get; }

        /// <summary>
        ///     Gets the failsafe block logic.
        /// </summary>
        protected IFailsafeBasicBlockLogic FBlockLogic { get; }

        #endregion

        #region Construction

        /// <summary>
        ///     Initializes a new instance of the <see cref="BuilderBase" /> class.
        /// </summary>
        /// <param name="classifier">The classifier to use.</param>
        /// <param name="loadServiceBlFactory">The load service business logic factory.</param>
        /// <param name="fBlockLogic">The failsafe block logic.</param>
        protected BuilderBase(Interfaces.IClassifier classifier, ILoadServiceBLFactory loadServiceBlFactory, IFailsafeBasicBlockLogic fBlockLogic)
        {
            // The constructor does not check for null; the values are stored as given and first
            // used during the check.
            Classifier = classifier;
            LoadServiceBlFactory = loadServiceBlFactory;
            FBlockLogic = fBlockLogic;
        }
        #endregion

        #region Interface

        /// <summary>
        ///     Gets a value indicating whether this builder is able to build a load handler.
        /// </summary>
        /// <param name="existingLoadHandlers">Already existing load handlers.</param>
        /// <param name="loadServiceData">The load service data.</param>
        /// <returns>
        ///     Indicates whether this builder is able to build a load handler.
        /// </returns>
        public abstract bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ILoadServiceData loadServiceData);

        /// <summary>
        ///     Checks whether the builder can handle the contained object definition.
        /// </summary>
        /// <param name="loadServiceData">The data to check.</param>
        protected abstract bool CanHandleObjectsToLoad(ILoadServiceData loadServiceData);

        /// <summary>
        ///     Checks whether the input device is acceptable.
        /// </summary>
        /// <param name="existingLoadHandlers">Already existing load handlers.</param>
        /// <param name="offlineDevice">The device to check.</param>
        protected abstract bool HasIncompatibleRelationToExistingLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ICoreObject offlineDevice);
        #endregion
    }
}
