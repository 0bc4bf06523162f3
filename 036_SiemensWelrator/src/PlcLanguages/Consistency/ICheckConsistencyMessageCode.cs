using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.Database;
using Siemens.Welrator.PlcLanguages.Consistency.XRef.Internal;
using Siemens.Welrator.Lang.Common.DOLExternal.ErrorHandling;
using Siemens.Automation.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Consistency
{
    /// <summary>
    /// Identifies a message by product, component, scope and local id, separately for check and for
    /// repair.
    /// </summary>
    public interface ICheckConsistencyMessageCode
    {
        MessageContext Context { get; }
        int ProductId { get; }
        string ComponentId { get; }
        string ComponentScope { get; }
        int LocalId { get; }
    }

    /// <summary>
    /// Explicit numbers; keep them stable if the values are stored or exchanged outside this code.
    /// </summary>
    public enum NavigationKind
    {
        SelectInPnv = 0,
        OpenInTreeInfo = 1,
        OpenInEditor = 2,
        OpenInOFViewer = 3,
        OpenInBIS = 4,
        OpenInIMInternals = 5,
    }

    /// <summary>
    /// Selects which message set applies: messages from checking, or messages from repairing.
    /// </summary>
    public enum MessageContext
    {
        Check = 0,
        Repair = 1,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        check = Check,
        repair = Repair,
    }

    /// <summary>
    /// The numbers rise from most to least severe, from CriticalError at 0 to Success at 5, so
    /// comparing values orders them by severity. Action, at 6, is not a severity; it marks a step
    /// in a repair. The summary on CriticalError describes a missing message rather than a critical
    /// error.
    /// </summary>
    public enum MessageKind
    {
        /// <summary>
        /// The component has no corresponding message. 
        /// This is typically used by components which support consistency checking but 
        /// haven't implemented it yet.
        /// </summary>
        CriticalError = 0,
        /// <summary>
        /// The software is inconsistent and could not be repaired.
        /// </summary>
        Error = 1,
        /// <summary>
        /// The software is inconsistent but was repaired.
        /// </summary>
        CriticalWarning = 2,
        /// <summary>
        /// The software is potentially inconsistent but could not be repaired.
        /// </summary>
        Warning = 3,
        /// <summary>
        /// The software is potentially inconsistent but was repaired.
        /// </summary>
        Info = 4,
        /// <summary>
        /// The software is consistent.
        /// </summary>
        Success = 5,
        /// <summary>
        /// A step in a repair action.
        /// </summary>
        Action = 6,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Repair = 7,
        Internal = 8,
    }

    /// <summary>
    /// Well-known string keys for consistency settings and commands; changing a value breaks every
    /// consumer that matches on the text.
    /// </summary>
    public static class ConsistencyStrings
    {
        /// <summary>
        /// Settings paths. The "Exlcudes" spelling is part of the keys themselves, so keep it as it
        /// stands.
        /// </summary>
        public static class Settings
        {
            public const string s_IECPLDeveloperChecksCheckOnCompile = "Simatic/Lang/Consistency/IECPLDeveloperChecksCheckOnCompile";
            public const string s_IECPLDeveloperChecksCheckOnFlush = "Simatic/Lang/Consistency/IECPLDeveloperChecksCheckOnFlush";
            public const string s_IECPLDeveloperChecksCheckOnUpgrade = "Simatic/Lang/Consistency/IECPLDeveloperChecksCheckOnUpgrade";
            public const string s_IECPLDeveloperChecksCheckOnMake = "Simatic/Lang/Consistency/IECPLDeveloperChecksCheckOnMake";
            /// <summary>
            /// Stored key text; it must stay identical to the text wherever this setting is read or
            /// written.
            /// </summary>
            public const string s_IECPLCheckConsistencyExcludes = "Simatic/Lang/Consistency/IECPLCheckConsistencyExlcudes";
            public const string s_PECheckConsistencyExcludes = "Simatic/Lang/Consistency/PECheckConsistencyExlcudes";
            public const string s_IECPLDeveloperChecksCheckOnCompileExcludes = "Simatic/Lang/Consistency/IECPLDeveloperChecksCheckOnCompileExlcudes";
            public const string s_IECPLDeveloperChecksCheckOnFlushExcludes = "Simatic/Lang/Consistency/IECPLDeveloperChecksCheckOnFlushExlcudes";
            public const string s_IECPLDeveloperChecksCheckOnUpgradeExcludes = "Simatic/Lang/Consistency/IECPLDeveloperChecksCheckOnUpgradeExlcudes";
            public const string s_IECPLDeveloperChecksCheckOnMakeExcludes = "Simatic/Lang/Consistency/IECPLDeveloperChecksCheckOnMakeExlcudes";
            /// <summary>
            /// Key for the logging level; the three _Desc strings below describe its user-facing
            /// choices.
            /// </summary>
            public const string s_LoggingLevel = "Simatic/Lang/Consistency/LoggingLevel";
            public const string s_LoggingLevel_All_Desc = "All relevant logged messages are shown. This includes success messages for checked objects and information messages.";
            public const string s_LoggingLevel_OnlyErrorsAndWarnings_Desc = "Only errors and warnings are shown. Success messages or additional information messages are hidden.";
            public const string s_LoggingLevel_OnlyErrors_Desc = "Only errors are shown. Warnings, success messages or additional information messages are hidden.";
        }

        // Commands
        public static class CommandId
        {
            /// <summary>
            /// Command identifiers all share the "IECPL.Consistency." prefix.
            /// </summary>
            public const string c_CmdConsistencyDoCheckOnFlush = "IECPL.Consistency.DoCheckOnFlush";
            public const string c_CmdConsistencyDoCheckOnCompile = "IECPL.Consistency.DoCheckOnCompile";
            public const string c_CmdConsistencyDoCheckOnUpgrade = "IECPL.Consistency.DoCheckOnUpgrade";
            public const string c_CmdConsistencyDoCheckOnMake = "IECPL.Consistency.DoCheckOnMake";
            public const string c_CmdConsistencyDoCheckConsistency = "IECPL.Consistency.IECPLCheckConsistency";
            public const string c_CmdConsistencyDoCheckConsistencyAndRepair = "IECPL.Consistency.IECPLCheckConsistencyAndRepair";
            public const string c_CmdConsistencyDoCheckConsistencyLibCombining = "IECPL.Consistency.IECPLCheckConsistencyLibCombining";
            public const string c_CmdConsistencyDoCheckConsistencyPE = "IECPL.Consistency.PECheckConsistency";
            public const string c_CmdConsistencyDoCheckConsistencyAndRepairPE = "IECPL.Consistency.PECheckConsistencyAndRepair";
            public const string c_CmdIECPLCheckConsistencySettings = "IECPL.Consistency.IECPLCheckConsistencySettings";
            public const string c_CmdIECPLCheckConsistencyMessageOverview = "IECPL.Consistency.IECPLCheckConsistencyMessageOverview";
        }

        /// <summary>
        /// Named arguments that callers can pass along with the commands above.
        /// </summary>
        public static class CommandArguments
        {
            /// <summary>
            /// This can be passed by commands to not trigger user confirmation dialogs.
            /// </summary>
            public const string SkipUserConfirmation = "SkipUserConfirmation";
        }
    }

    /// <summary>
    /// This is the service object provided to your provider
    /// </summary>
    public interface ICheckConsistencyService
    {
        /// <summary>
        /// Mode tells the provider which kind of check run is in progress.
        /// </summary>
        CheckMode Mode { get; }
        ICheckConsistencyLogger Logger { get; }
        Siemens.Welrator.PlcLanguages.Consistency.Facade.IMakeInformation MakeInformation { get; }
        Siemens.Welrator.Lang.Consistency.CheckAndRepairContext Context { get; }
    }

    /// <summary>
    /// Flags enum; a message may carry several tags at once.
    /// </summary>
    [Flags]
    public enum ConsistencyMessageTags
    {
        None = 0x00,
        CheckOnTransaction = 0x01,
        CustomerCheck = 0x02,
        MultiObjectCheckOnTransaction = 0x04,
    }

    /// <summary>
    /// Static description of a message; the logger formats FormatText with the call's parameters.
    /// </summary>
    public interface IConsistencyMessage
    {
        ICheckConsistencyMessageCode Code { get;  }
        string FormatText { get; }
        MessageKind Class { get; }
        string Description{ get; }
        ConsistencyMessageTags Tags { get;  }
    }

    /// <summary>
    /// Looks up messages by local id and context, either across all scopes or within a single
    /// scope.
    /// </summary>
    public interface IConsistencyMessageProvider
    {
        IConsistencyMessage GetMessage(int localId, MessageContext context);
        IEnumerable<IConsistencyMessage> GetMessages(MessageContext context);

        ///<param name="componentScope">If null, default scope is used.</param>
        IEnumerable<IConsistencyMessage> GetMessages(string componentScope, MessageContext context);
    }

    /// <summary>
    /// Resolves the message provider responsible for a given product id and component id.
    /// </summary>
    internal interface IConsistencyMessageProviderProvider
    {
        IConsistencyMessageProvider GetProvider(int productId, string componentId);
    }

    /// <summary>
    /// Common identity data shared by every consistency provider.
    /// </summary>
    public interface IConsistencyProvider
    {
        string ComponentIdentifier { get; }
        string ComponentShortId { get; }
    }

    /// <summary>
    /// CanDo reports whether this provider applies to the object; Do runs the full check and
    /// DoLowLevel runs the low-level one.
    /// </summary>
    public interface ICheckAndRepairOnUpload : IConsistencyProvider
    {
        bool Do(ISplObjectInfo splObject, ICheckConsistencyService service);
        bool DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service);
        bool CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService);
    }

    /// <summary>
    /// Only provider kind whose calls take an explicit repair flag.
    /// </summary>
    public interface ICheckObject : IConsistencyProvider
    {
        bool Do(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service);
        bool DoLowLevel(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service);
        bool CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService);
    }

    public interface ICheckOnCompile : IConsistencyProvider
    {
        bool Do(ISplObjectInfo splObject, ICheckConsistencyService service);
        bool DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service);
        bool CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService);
    }

    public interface ICheckOnFlush : IConsistencyProvider
    {
        bool Do(ISplObjectInfo splObject, ICheckConsistencyService service);
        bool DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service);
        bool CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService);
    }

    public interface ICheckOnMake : IConsistencyProvider
    {
        bool Do(ISplObjectInfo splObject, ICheckConsistencyService service);
        bool DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service);
        bool CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService);
    }

    /// <summary>
    /// Declares the object types it handles and its product id, so it can be selected for a
    /// transaction.
    /// </summary>
    public interface ICheckOnTransaction : IConsistencyProvider
    {
        int ProductId { get; }
        IEnumerable<Siemens.Automation.ObjectFrame.Meta.TypeId> SupportedTypes { get; }
        bool Do(ISplObjectInfo splObject, ICheckConsistencyService service);
        bool DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service);
        bool CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService);
    }

    /// <summary>
    /// Same as ICheckOnTransaction but receives a batch of objects in a single call.
    /// </summary>
    public interface IMultiObjectCheckOnTransaction : IConsistencyProvider
    {
        int ProductId { get; }
        IEnumerable<Siemens.Automation.ObjectFrame.Meta.TypeId> SupportedTypes { get; }
        bool Do(IEnumerable<ISplObjectInfo> splObjects, ICheckConsistencyService service);
        bool DoLowLevel(IEnumerable<ISplObjectInfo> splObjects, ICheckConsistencyService service);
        bool CanDo(IEnumerable<ISplObjectInfo> splObjects, ICheckConsistencyService checkConsistencyService);
    }


    /// <summary>
    /// In check mode this interface is not active but will be implemented for low level CheckObject.
    /// </summary>
    public interface ICheckOnUpgrade : IConsistencyProvider
    {
        bool Do(ISplObjectInfo splObject, ICheckConsistencyService service);
        bool DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service);
        bool CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService);
    }

    /// <summary>
    /// Bundles the core object, its IECPL view, its compatibility version, its category and its
    /// environment.
    /// </summary>
    public interface ISplObjectInfo
    {
        Siemens.Automation.ObjectFrame.ICoreObject CoreObj { get; }
        Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject IECPLObject { get; }
        Version CompatibilityVersion { get; }
        Category TypeCategory { get; }
        Siemens.Automation.ObjectFrame.ICoreObject Environment { get; }
    }

    /// <summary>
    /// Values match the message tags: TransactionCheck goes with CheckOnTransaction, and
    /// CustomerCheck goes with CustomerCheck.
    /// </summary>
    public enum CheckMode
    {
        StandardCheck = 0,
        TransactionCheck = 1,
        CustomerCheck = 2,
    }

    /// <summary>
    /// Version and state data for a user library type as seen by the checks.
    /// </summary>
    internal interface IUserLibraryTypeVersionInfo
    {
        string ObjectVersion { get; }
        bool   IsLatestVersion { get; }
        string LibraryTypeName { get; }
        Automation.ObjectFrame.CoreLibObjectState ObjectState { get; }
    }

    /// <summary>
    /// Values are implicit, starting at 0 for Undef, so inserting a member renumbers all the
    /// members after it.
    /// </summary>
    public enum Category
    {
        /// <summary>
        /// undef 
        /// </summary>
        Undef,
        /// <summary>
        /// standard block. This means the block can stand alone and is not a component of a 
        /// user defined library type block. An example is a standard function FC.
        /// </summary>
        Standard,
        /// <summary>
        /// a system library element. It can not be edited.
        /// </summary>
        SystemLibraryElement,
        /// <summary>
        /// instance of a system library element. It acts on its own and is defined by its environment. It cannot be edited.
        /// </summary>
        InstanceOfSystemLibraryElement,
        /// <summary>
        /// user defined library type block. It can be edited.
        /// </summary>
        UserLibraryType,
        /// <summary>
        /// instance of a user defined library type element. 
        /// This means it is a structured block that refers to a 
        /// user library type block for its interface and provides its own 
        /// environment. It can even be a mix of both, but it will not have any storage at all.
        /// </summary>
        InstanceOfUserLibraryType,
        /// <summary>
        /// master copy for standard blocks
        /// </summary>
        MasterCopy,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        DataBlock = 7,
        InLibrayElement = 8,
        LanguageLibraryBlock = 9,
        LibrarySwappingCopy = 10,
        MasterData = 11,
        None = 12,
        ProjectElement = 13,
        ProjectLibraryElement = 14,
        ProjectSwappingCopy = 15,
        RuntimeCreatedObject = 16,
        TechnologicalObject = 17,
        TypeLibrary = 18,
    }

    /// <summary>
    /// State for the consistency check of user know how protection
    /// </summary>
    public enum ConsistencyCheckUserKHPBlockState
    {
        /// <summary>
        /// Block is not user KHP
        /// </summary>
        None,
        /// <summary>
        /// Block is user KHP, not unlocked and not known how failures(hence not repairable)
        /// </summary>
        KnowHowProtection,
        /// <summary>
        /// Block is unlocked. For unlocked blocks user know how failures are found and repaired.
        /// </summary>
        Unlocked
    }
}
