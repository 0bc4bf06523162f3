using System;
using JetBrains.Annotations;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for user defined data types
    /// </summary>
    [PublicUse]
    public interface IUserDataType : IIECPLObject, IBusinessLogicObject, ITargetInfoProvider, ILanguageServiceProvider, IExpandoAttributeAccess
    {
        /// <summary>
        /// Gets or sets the feedback context.
        /// </summary>
        IFeedbackContext FeedbackContext { get; set; }

        /// <summary>
        /// Gets or sets the flag indicating whether the block is made alarming relevant or not.
        /// </summary>
        bool AlarmingRelevant { get; set; }

        /// <summary>
        /// Check whether the UDT can be opened in the specified mode (has to be called before ICloneable.Clone)
        /// </summary>
        /// <param name="readOnly">open read only</param>
        /// <returns>null on success otherwise an error message</returns>
        [CanBeNull]
        IMessageCell CanOpen(bool readOnly);

        /// <summary>
        /// Sets (changes) the protection level; also handles unknowhow level change
        /// (any change to unknowhow level must include a change to old levels).
        /// </summary>
        /// <param name="level">Protection level</param>
        /// <param name="password">The password, may be null</param>
        void SetProtection(ProtectionLevel level, string password = null);

        /// <summary>
        /// Property value has changed.
        /// </summary>
        event PropertyChanged PropertyChanged;

        /// <summary>
        /// The block has been deleted.
        /// </summary>
        event BlockDeleted BlockDeleted;
    }
}
