/*
 * Presents an ITOProxyDOL as a PLC block by explicitly implementing IBlock and
 * ILanguageServiceProvider, so its members are reachable only through those interfaces and not
 * through the class type. Nearly every member throws NotSupportedException. The few that answer
 * fall into three groups: fixed values (BRIVOBEX language, DB block type), values forwarded from
 * the proxy DOL (SubType, CoreObject), and values forwarded from the DOL's Block through
 * ITargetInfoProvider (PLC, ControllerTarget). The feedback context is captured at construction,
 * and nothing else is cached, so each forwarding member reads the DOL's current state at the time
 * of the call.
 */
namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
    using System;
    using System.ComponentModel;
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Welrator.Lang;
    using Siemens.Welrator.Lang.Blocks.DOLExternal;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    // This class is a wrapper around IBlock to have all methods of IBlock published outside through IBlock and not through this type.

    /// <summary>
    /// This class is just a wrapper for a real flat model IBlock.
    /// Only certain methods are safe to use, the other ones are not implemented by this block.
    /// </summary>
    internal class TOProxyBlock : PlcLanguages.BlockLogic.IBlock, PlcLanguages.PLInterface.ILanguageServiceProvider
    {
        /// <summary>
        /// Source of every forwarded value, assigned only in the constructor. The constructor does
        /// not check it for null, so a null DOL is accepted and fails only when a forwarding member
        /// dereferences it.
        /// </summary>
        private ITOProxyDOL TOProxyDOL;

        /// <summary>
        /// The feedbackContext argument is optional. When it is omitted, IBlockBase.FeedbackContext
        /// reports null for the lifetime of this instance, because the property cannot be set
        /// afterwards.
        /// </summary>
        public TOProxyBlock(ITOProxyDOL toProxyDOL, Automation.CommonServices.IFeedbackContext feedbackContext = null)
        {
            this.TOProxyDOL = toProxyDOL;
            this.FeedbackContext = feedbackContext;
        }

        /// <summary>
        /// Re-reads TOProxyDOL.Block on every access instead of storing it, so a block replaced
        /// inside the DOL is picked up. It is only used by the ITargetInfoProvider members, which
        /// cast it to ITargetInfoProvider; a block not implementing that interface makes those
        /// reads throw InvalidCastException.
        /// </summary>
        private IBlock Block
        {
            get
            {
                return this.TOProxyDOL.Block;
            }
        }
        /// <summary>
        /// Get-only auto property, so it can be assigned only in the constructor. It is published
        /// through IBlockBase.FeedbackContext, whose setter throws.
        /// </summary>
        private Automation.CommonServices.IFeedbackContext FeedbackContext { get; }

        #region IBlock members we have to define

        /// <summary>
        /// Compile units and protection state have no meaningful value here. Callers get an
        /// exception rather than an empty collection or false, so any code path that enumerates
        /// compile units must not receive this proxy.
        /// </summary>
        ICompileUnitCollection IBlock.CompileUnits { get { throw new NotSupportedException();} }
        bool IBlock.HasCompileUnits { get {throw new NotSupportedException();}}
        PlcLanguages.KnowHowProtection.IProtectionState IBlock.CurrentProtectionState { get { throw new NotSupportedException(); } }
        IIecplObjectWriteProtection IBlock.CurrentWriteProtectionState { get { throw new NotSupportedException(); } }

        #endregion

        #region IBlockBase members we have to define

        /// <summary>
        /// Always reports BRIVOBEX, whatever the proxied DOL is. The setter throws, so the reported
        /// language cannot be changed through the interface.
        /// </summary>
        ProgrammingLanguage IBlockBase.Language { get { return ProgrammingLanguage.BRIVOBEX; } set { throw new NotSupportedException(); } }

        /// <summary>
        /// Throws even though a default value is supplied, so this overload cannot serve as a
        /// lenient lookup either.
        /// </summary>
        bool IBlockBase.GetBlockAttribute(BlockAttribute attribute, bool defaultValue)
        {
            throw new NotSupportedException();
        }

        bool IBlock.FlushFlag { get { throw new NotSupportedException(); } }
        bool IBlock.IsBasicTOBlock { get { throw new NotSupportedException(); } }
        void IBlock.Flush() { throw new NotSupportedException(); }
        void IBlock.SetFlushFlag(TimestampRelevance timestampRelevance) { throw new NotSupportedException(); }
        void IBlock.ResetFlushFlag() { throw new NotSupportedException(); }
        ICompilerSettings IBlock.GetCompilerSettings() { throw new NotSupportedException(); }
        ICompilerSettingsBlockLogic IBlock.GetCompilerSettingsBlockLogic() { throw new NotSupportedException(); }

        /// <summary>
        /// Both accessors throw, so a += subscription fails at the moment of subscribing rather
        /// than silently never firing; the same holds for every event below.
        /// </summary>
        event BlockDownloaded IBlock.BlockDownloaded { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }

        void IBlock.SetAbsoluteName(string absoluteName) { throw new NotSupportedException(); }

        /// <summary>
        /// Capability queries such as download or property modification throw instead of answering
        /// false, so callers cannot use them to decide whether an operation is allowed.
        /// </summary>
        bool IBlockBase.IsDownloadAllowed { get { throw new NotSupportedException(); } }
        bool IBlockBase.ArePropertiesModifyable { get { throw new NotSupportedException(); } }
        string IBlockBase.TargetContext { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

        event CancelEventHandler IBlockBase.CanModifyProperties { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }
        event CancelEventHandler IBlockBase.CanDownload { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }

        event PropertyChanged IBlockBase.PropertyChanged { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }
        event PropertyChanging IBlockBase.PropertyChanging { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }

        event TimestampChanged IBlockBase.InterfaceModifiedChanged { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }
        event TimestampChanged IBlockBase.CodeModifiedChanged { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }
        event TimestampChanged IBlockBase.ModifiedChanged { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }
        event BlockDeleted IBlockBase.BlockDeleted { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }
        event FlushContents IBlockBase.FlushContents { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }

        /// <summary>
        /// Compiling, opening and switching between offline and online views all throw, so this
        /// proxy cannot take part in build or editor workflows.
        /// </summary>
        IBaseLoadableBinary IBlockBase.GetOrCreateLoadableBinary() { throw new NotSupportedException(); }
        bool IBlockBase.Compile() { throw new NotSupportedException(); }
        bool IBlockBase.CompileMake() { throw new NotSupportedException(); }

        Automation.CommonServices.IMessageCell IBlockBase.CanOpen(bool readOnly) { throw new NotSupportedException(); }
        void IBlockBase.Open() { throw new NotSupportedException(); }
        void IBlockBase.Close() { throw new NotSupportedException(); }
        bool IBlockBase.GetBlockAttribute(BlockAttribute attribute) { throw new NotSupportedException(); }
        void IBlockBase.SetBlockAttribute(BlockAttribute attribute, bool newValue) { throw new NotSupportedException(); }
        MultiLanguageString IBlockBase.LanguageString { get { throw new NotSupportedException(); } }
        IBlockBase IBlockBase.GetOfflineBlock() { throw new NotSupportedException(); }
        IBlockBase IBlockBase.GetOnlineBlock() { throw new NotSupportedException(); }

        Type IBlockBase.GetExpandoBlockAttributeType(string expandoAttribute) { throw new NotSupportedException(); }

        #endregion

        #region IExpandoAttributeAccess members we have to define

        /// <summary>
        /// Every expando member throws, including HasExpandoBlockAttribute, so callers cannot even
        /// probe whether an attribute exists before reading it.
        /// </summary>
        bool IExpandoAttributeAccess.HasExpandoBlockAttribute(string expandoAttribute) { throw new NotSupportedException(); }
        object IExpandoAttributeAccess.GetExpandoBlockAttribute(string expandoAttribute) { throw new NotSupportedException(); }
        bool IExpandoAttributeAccess.SetExpandoBlockAttribute(string expandoAttribute, object newValue) { throw new NotSupportedException(); }
        void IExpandoAttributeAccess.RemoveExpandoBlockAttribute(string expandoAttribute) { throw new NotSupportedException(); }
        #endregion

        #region ILanguageServiceProvider members we have to define

        /// <summary>
        /// Both lookups, by Type and by name, throw rather than returning null. A caller that
        /// treats null as "service not provided" still needs to guard the call.
        /// </summary>
        object ILanguageServiceProvider.GetLanguageService(Type serviceType) { throw new NotSupportedException(); }
        object ILanguageServiceProvider.GetLanguageService(string serviceName) { throw new NotSupportedException(); }
        #endregion

        #region ITargetInfoProvider members we have to define

        /// <summary>
        /// PLC and ControllerTarget are read from the wrapped block through an ITargetInfoProvider
        /// cast on each call. ControllerTargetFamily, on the next lines, throws even though the
        /// same block is available.
        /// </summary>
        VELVOTROInfo ITargetInfoProvider.PLC{ get { return ((ITargetInfoProvider)this.Block).PLC; } }
        ICoreObject ITargetInfoProvider.ControllerTarget { get { return ((ITargetInfoProvider)this.Block).ControllerTarget; } }
        string ITargetInfoProvider.ControllerTargetFamily { get { throw new NotSupportedException(); } }

        #endregion

        #region IIECPLObject members we have to define

        /// <summary>
        /// The proxy has no name of its own. Identification is available only through Blocktype and
        /// Subtype.
        /// </summary>
        string IIECPLObject.Name { get { throw new NotSupportedException(); } }

        /// <summary>
        /// Always DB. This is the counterpart of the Subtype rewrite below, so that an "FB.X"
        /// subtype appears as "DB.X" on a DB-typed object.
        /// </summary>
        BlockClass IIECPLObject.Blocktype { get { return BlockClass.DB; } }

        /// <summary>
        /// Reports the proxied object's subtype with a leading "FB." turned into "DB.", so an "FB.X"
        /// subtype reads as "DB.X" and matches the DB block type reported above. A null SubType
        /// throws NullReferenceException here.
        /// </summary>
        string IIECPLObject.Subtype { get { var subType = this.TOProxyDOL.SubType; return subType.StartsWith("FB.") ? "DB." + subType.Substring(3) : subType; } }

        /// <summary>
        /// Number, identity, state, timestamps, interface and library information all throw. Only
        /// Blocktype, Subtype and CoreObject answer among the IIECPLObject-related properties.
        /// </summary>
        int IIECPLObject.Number { get { throw new NotSupportedException(); } }
        bool IIECPLObject.AutoNumber { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        RId2 IIECPLObject.RId { get { throw new NotSupportedException(); } }
        long IIECPLObject.CreationID { get { throw new NotSupportedException(); } }
        BlockKind IIECPLObject.Kind { get { throw new NotSupportedException(); } }
        bool IIECPLObject.OnlySymbolicAccess { get { throw new NotSupportedException(); } }
        IBlockHeader IIECPLObject.Header { get { throw new NotSupportedException(); } }
        IBuildInfo IIECPLObject.BuildInfo { get { throw new NotSupportedException(); } }
        string IIECPLObject.CodePage { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        IObjectState IIECPLObject.ObjectState { get { throw new NotSupportedException(); } }
        Siemens.Welrator.Lang.Model.Blocks.CompileNeededFor IIECPLObject.CompileState { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        bool IIECPLObject.IsKnowHowProtected { get { throw new NotSupportedException(); } }
        bool IIECPLObject.IsWriteProtected { get { throw new NotSupportedException(); } }
        bool IIECPLObject.IsReadOnly { get { throw new NotSupportedException(); } }
        string IIECPLObject.SyntacticalText { get { throw new NotSupportedException(); } }
        ChangeState IIECPLObject.CurrentChangeState { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        bool IIECPLObject.IsConsistent { get { throw new NotSupportedException(); } }
        string IIECPLObject.MakeResponsibility { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        IIECPLTimeStamps IIECPLObject.TimeStamps { get { throw new NotSupportedException(); } }
        Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal IIECPLObject.IdentManager { get { throw new NotSupportedException(); } }
        IBLBlockInterface IIECPLObject.BlockInterface { get { throw new NotSupportedException(); } }
        IBaseLoadableBinary IIECPLObject.LoadableBinary { get { throw new NotSupportedException(); } }
        bool IIECPLObject.HasLoadableBinary { get { throw new NotSupportedException(); } }
        System.Collections.Generic.IEnumerable<IDataBlock> IIECPLObject.InstanceDBs { get { throw new NotSupportedException(); } }
        ITypeLibraryInfo IIECPLObject.TypeLibraryInfo { get { throw new NotSupportedException(); } }
        bool IIECPLObject.IsLockedInstanceOfLibraryUserType { get { throw new NotSupportedException(); } }
        string IIECPLObject.LibraryTypeDisplayVersion { get { throw new NotSupportedException(); } }
        CoreLibObjectState IIECPLObject.LibraryTypeState { get { throw new NotSupportedException(); } }
        VelvoTroLibraryInfo IIECPLObject.PlcLibraryInfo { get { throw new NotSupportedException(); } }
        bool IIECPLObject.IsSystem { get { throw new NotSupportedException(); } }

        /// <summary>
        /// Returns the context given to the constructor, possibly null. Replacing it through the
        /// interface throws.
        /// </summary>
        Automation.CommonServices.IFeedbackContext IBlockBase.FeedbackContext { get { return FeedbackContext; } set { throw new NotSupportedException(); }}

        ISplSwType IIECPLObject.SwType { get { throw new NotSupportedException(); } }
        /// <summary>
        /// Forwarded from the DOL on each read, so it follows the DOL's current core object. The
        /// setter throws, so the proxy cannot be rebound to another core object.
        /// </summary>
        ICoreObject IBusinessLogicObject.CoreObject { get { return this.TOProxyDOL.CoreObject; } set { throw new NotSupportedException(); } }
        ISwUnitCodeElement IIECPLObject.UnitCodeElement { get { throw new NotSupportedException(); } }
        /// <summary>
        /// Memory sizes, library conformance, instance DB creation, deletion, renaming and
        /// renumbering all throw. The proxy can be neither measured nor modified through
        /// IIECPLObject.
        /// </summary>
        long IIECPLObject.GetWorkMemoryLength() { throw new NotSupportedException(); }
        long IIECPLObject.GetLoadMemoryLength() { throw new NotSupportedException(); }
        long IIECPLObject.GetRetentiveMemoryLength() { throw new NotSupportedException(); }
        void IIECPLObject.RefreshLibraryTypeConformance() { throw new NotSupportedException(); }
        IDataBlock IIECPLObject.CreateInstanceDB(string name, bool symbolicAccessOnly, int number, ICoreObject creationFolder) { throw new NotSupportedException(); }
        void IIECPLObject.Delete() { throw new NotSupportedException(); }
        void IIECPLObject.SetEntityName(string name) { throw new NotSupportedException(); }
        void IIECPLObject.SetNumber(int number) { throw new NotSupportedException(); }
        /// <summary>
        /// The raw expando setter throws like the other expando members.
        /// </summary>
        void IExpandoAttributeAccess.SetExpandoDataRaw(string expandoAttribute, object newValue) { throw new NotSupportedException(); }
        /// <summary>
        /// Throws even when a defaultValue is supplied. The generic raw getter offers no fallback
        /// path, unlike what its signature suggests.
        /// </summary>
        T IExpandoAttributeAccess.GetExpandoDataRaw<T>(string expandoAttribute, T defaultValue)
        {
            throw new NotSupportedException();
        }
        #endregion

    }
}
