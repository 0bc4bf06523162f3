/*
 * Gathers what every kind of block offers: opening, closing and compiling it, its language and
 * target context, and reading and setting its block attributes. It also reaches the block's online
 * and offline counterparts and its loadable binary. Listeners learn of deletion, flushing,
 * property changes and modification timestamps through events.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The common side of every block of the PLC languages (code, data and class blocks).
    /// </summary>
    public interface IBlockBase : IIECPLObject, IBusinessLogicObject, ITargetInfoProvider, ILanguageServiceProvider, IExpandoAttributeAccess
    {
        bool ArePropertiesModifyable { get; }

        event BlockDeleted BlockDeleted;

        /// <summary>
        /// With a CancelEventHandler, a subscriber can refuse the download by setting Cancel on the
        /// event arguments it receives.
        /// </summary>
        event CancelEventHandler CanDownload;

        /// <summary>
        /// The same veto pattern, applied to changing the block's properties.
        /// </summary>
        event CancelEventHandler CanModifyProperties;

        Automation.CommonServices.IMessageCell CanOpen(bool readOnly);

        void Close();

        event TimestampChanged CodeModifiedChanged;

        bool Compile();

        bool CompileMake();

        Automation.CommonServices.IFeedbackContext FeedbackContext { get; set; }

        event FlushContents FlushContents;

        bool GetBlockAttribute(BlockAttribute attribute);

        /// <summary>
        /// This overload also takes the value to use as a default.
        /// </summary>
        bool GetBlockAttribute(BlockAttribute attribute, bool defaultValue);

        Type GetExpandoBlockAttributeType(string expandoAttribute);

        /// <summary>
        /// Both lookups return the common block interface, so callers need no concrete block type.
        /// </summary>
        IBlockBase GetOfflineBlock();

        IBlockBase GetOnlineBlock();

        IBaseLoadableBinary GetOrCreateLoadableBinary();

        event TimestampChanged InterfaceModifiedChanged;

        bool IsDownloadAllowed { get; }

        ProgrammingLanguage Language { get; set; }

        MultiLanguageString LanguageString { get; }

        event TimestampChanged ModifiedChanged;

        void Open();

        event PropertyChanged PropertyChanged;

        event PropertyChanging PropertyChanging;

        void SetBlockAttribute(BlockAttribute attribute, bool newValue);

        string TargetContext { get; set; }
    }
}
