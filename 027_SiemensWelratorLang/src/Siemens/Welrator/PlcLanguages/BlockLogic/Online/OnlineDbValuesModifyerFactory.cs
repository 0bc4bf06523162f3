namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
    using Siemens.Welrator.Lang.Online;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using System;

    /// <summary>
    /// Implements a factory to get a valid implementation of <see cref="IOnlineDbValuesModifyer"/>.
    /// </summary>
    internal class OnlineDbValuesModifyerFactory
    {
        /// <summary>
        /// The private constructor keeps the factory usable only through its static method.
        /// </summary>
        private OnlineDbValuesModifyerFactory()
        {
        }

        /// <summary>
        /// Get the database values modifyer depending to the type of the Online target.
        /// </summary>
        /// <param name="onlineTarget">The online target.</param>
        /// <returns>Online database values modifyer.</returns>
        public static IOnlineDbValuesModifyer GetOnlineDbValueModifyer(ICoreObject onlineTarget)
        {
            // check on online ControllerTarget
            if (onlineTarget == null)
            {
                throw new ArgumentNullException(nameof(onlineTarget));
            }

            // Only online controller targets are accepted, and anything else throws instead of
            // picking a handler.
            if (!onlineTarget.GetObjectType().IsTypeOf(OnlineControllerTargetData.FullName))
            {
                throw new ArgumentException("Target is no online target");
            }

            var onlineServiceHelper = new OnlineServiceHelper(onlineTarget, CoreExtensionFacade.Instance, IecplUtilitiesFacade.Instance);
            // Plus controllers get the plus handler with the signature service; every other target
            // falls back to the classic handler.
            if (IecplUtilitiesFacade.Instance.IsPlusPLC(onlineTarget))
            {
                return new OnlinePlusDbValuesHandler(onlineServiceHelper, SignatureFacade.Instance);
            }

            return new OnlineClassicDbValuesHandler(onlineServiceHelper);
        }
    }
}
