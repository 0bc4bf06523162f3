using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Exceptions;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Alarming.AlarmSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.Lang.Common;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces
{
    /// <summary>
    /// Extends the external base ident manager interface with accesses that need to be
    /// implemented by the IM itself, without having usable implementations from below
    /// </summary>
    internal interface IBaseIdentManagerPrivate : IBaseIdentManagerInternal, ILStackHandling
    {
        #region Properties

        /// <summary>
        /// Provides access to the type factory. This strongly type-sensitive interface will
        /// be gradually introduced to also support 1200-specific data types (structs, string,
        /// dates etc.). It is not yet used in the overall system and / or not published at the
        /// moment
        /// </summary>
        /// <remarks>This property is only used to check whether a type is available - We have not yet made the 
        /// HMI IM switch to the new type system which supports ET200 / S71200</remarks>
        IImTypeFactory ImTypeFactory { get; }

        /// <summary>
        /// Read-only mode decides whether the local notification manager or the base manager's
        /// handler is used; see ActiveEventDispatcher.
        /// </summary>
        bool CheckIfReadOnlyModeIsActive();

        /// <summary>
        /// Gets the extraction interface.
        /// </summary>
        IBlockCompilerExtractionInterface ExtractionInterface { get; }

        /// <summary>
        /// Releases the registration held by the given cookie; the cookie comes from
        /// IdentManagerCookieProvider.
        /// </summary>
        void PerformUnregister(IIdentManagerCookie cookie);

        /// <summary>
        /// Identifies the current lifetime. This lifetime is used to mark :
        /// - refIds that are only valid for the lifetime of one ident manager instance.
        /// - idents of this ident manager instance
        /// </summary>
        uint IdentLifeTimeId { get; }

        /// <summary>
        /// Storage layer beneath the ident repository.
        /// </summary>
        IIdentStorageManager StorageManager { get; }

        /// <summary>
        /// Provides access to the ident manager context.
        /// </summary>
        IIdentManagerContextInternal Context { get; set; }

        /// <summary>
        /// Gets the ident manager cookie provider.
        /// </summary>
        CookieProvider IdentManagerCookieProvider { get; }

        /// <summary>
        /// Gets or sets the ident dictionary facade.
        /// </summary>
        IIdentAdministrationFacade IdentDictionaryFacade { get; set; }

        /// <summary>
        /// Gets a value indicating whether [is classic PLC].
        /// </summary>
        bool IsClassicPLC { get; }

        /// <summary>
        /// Provides access to the package services.
        /// </summary>
        IMDDService MddService { get; }

        /// <summary>
        /// Provides access to the PL-Library Service.
        /// </summary>
        VELVOTROLibraryServiceInternal LibService { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is plus PLC.
        /// </summary>
        bool IsPlusPLC { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is 1200 PLC.
        /// </summary>
        bool Is1200PLC { get; }

        /// <summary>
        /// Provides access to the central alarm service.
        /// </summary>
        IIdentManagerAlarmService IIAS { get; }

        #endregion

        /// <summary>
        /// Opens a transaction that is finished when the returned object is disposed, so callers
        /// should wrap it in a using block to keep IsTransactionActive in step.
        /// </summary>
        IDisposable Transaction();

        #region External access for compile unit

        /// <summary>
        /// Provides access to meta-information about the PLC which has caused the current ident manager
        /// context to be set up. This property should not be used by the calling environment
        /// </summary>
        VELVOTROInfo PLC { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is optimized block.
        /// </summary>
        bool IsOptimizedBlock { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is 1500 PLC.
        /// </summary>
        bool Is1500PLC { get; }

        /// <summary>
        /// Gets or sets the execution mode.
        /// </summary>
        IdentManagerExecutionMode ExecutionMode { get; set; }

        /// <summary>
        /// Provides access to the various "Ident-Provider" strategies
        /// </summary>
        Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider.Interfaces.IIdentStrategyProvider StrategyProvider { get; }

        #endregion

        #region ICompileIdentManager functions

        /// <summary>
        /// Adds the reference of the given ident
        /// </summary>
        /// <param name="ident"></param>
        void AddReference(IIdent ident);

        /// <summary>
        /// Deletes the reference of the given ident.
        /// </summary>
        /// <param name="ident">Ident of which the reference should be deleted</param>
        void DeleteReference(IIdent ident);

        /// <summary>
        /// Returns the ident for the corresponding <see cref="Welrator.Lang.IdentManager.DOLInternal.Workflow.ILookUp"/>.
        /// </summary>
        /// <param name="refId">Ident reference for which we search for an access.</param>
        /// <returns>Access which was registered with this lookup.</returns>
        IIdentPrivate Get(RefId refId) ;

        /// <summary>
        /// The factory of this manager's idents, as the idents create further idents through it.
        /// </summary>
        Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.IIdentFactoryInternal IdentFactory { get; }

        #endregion
        #region IL-Stack handling



        /// <summary>
        /// Determines whether the specified block corresponds to a 1500 failsafe block.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns><c>true</c> if the specified block is 1500 failsafe; otherwise, <c>false</c>.</returns>
        bool IsFailsafeBlock(Siemens.Welrator.PlcLanguages.BlockLogic.IBlock block);

        /// <summary>
        /// Determines whether an ident with the given reference id exists.
        /// </summary>
        /// <param name="refId">The reference id of the ident.</param>
        /// <returns><c>true</c> if the ident exists; otherwise, <c>false</c>.</returns>
        bool IdentExists(int refId);

        /// <summary>
        /// Finds the simple access which is linked to the given tag.
        /// </summary>
        /// <param name="linkedTag">The linked tag.</param>
        /// <param name="accessModifier">The access modifier.</param>
        /// <param name="simpleAccessModifier">The simple access modifier.</param>
        /// <returns>The simple access if any found; null otherwise.</returns>
        ISimpleAccess FindSimpleAccessByLinkedTag(ICoreObject linkedTag, AccessModifier accessModifier, SimpleAccessModifier simpleAccessModifier);

        /// <summary>
        /// Finds the ident by its structure path.
        /// </summary>
        /// <param name="structurePath">The structure path.</param>
        /// <param name="scope">The scope of the ident.</param>
        /// <param name="modifier">The access modifier.</param>
        /// <param name="searchForTemp">Indicates if we search for temp data only (temp idents)</param>
        /// <param name="simpleAccessModifier">The simple access modifier.</param>
        /// <returns>The ident if any found.</returns>
        IIdent FindIdentByStructurePathPrivate(PathElement[] structurePath, OperandScope scope, AccessModifier modifier, bool searchForTemp, SimpleAccessModifier simpleAccessModifier = default(SimpleAccessModifier));

        /// <summary>
        /// Gets the root of the member data view.
        /// </summary>
        Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberDataView GetMemberRoot();

        /// <summary>
        /// Gets the ident repository.
        /// </summary>
        IIdentRepository IdentRepository { get; }

        /// <summary>
        /// Looks up an ident by name inside the given block.
        /// </summary>
        /// <param name="xRefLocation">The cross reference location.</param>
        /// <param name="blockBl">The block.</param>
        /// <param name="name">The name of the ident.</param>
        /// <param name="modifier">The access modifier.</param>
        /// <returns>The ident if any found.</returns>
        IIdent LocalLookUpByNameInBlock(Nullable<global::Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xRefLocation, Siemens.Welrator.PlcLanguages.BlockLogic.IBlock blockBl, string name, AccessModifier modifier);

        /// <summary>
        /// Looks up an ident by name inside the given user data type.
        /// </summary>
        /// <param name="xRefLocation">The cross reference location.</param>
        /// <param name="udtBl">The user data type.</param>
        /// <param name="name">The name of the ident.</param>
        /// <param name="modifier">The access modifier.</param>
        /// <returns>The ident if any found.</returns>
        IIdent LocalLookUpByNameInUDT(Nullable<global::Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xRefLocation, Siemens.Welrator.PlcLanguages.BlockLogic.IUserDataType udtBl, string name, AccessModifier modifier);

        /// <summary>
        /// Finds the ident by name and adds the given cross reference location.
        /// </summary>
        /// <param name="name">The name of the ident.</param>
        /// <param name="scope">The scope of the ident.</param>
        /// <param name="modifier">The access modifier.</param>
        /// <param name="xRefLocation">The cross reference location.</param>
        /// <returns>The ident if any found.</returns>
        IIdent FindIdentAndAddLocation(string name, OperandScope scope, AccessModifier modifier, Nullable<global::Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xRefLocation);

        /// <summary>
        /// Finds the address by its storage reference id.
        /// </summary>
        /// <param name="welratorStorageRefID">The storage reference id.</param>
        /// <param name="searchForTemp">Indicates if we search for temp data only (temp idents)</param>
        /// <returns>The address if any found.</returns>
        IAddress FindAddress(int welratorStorageRefID, bool searchForTemp);

        /// <summary>
        /// Gets the ident from the symbolic dictionary.
        /// </summary>
        /// <param name="name">The name of the ident.</param>
        /// <param name="scope">The scope of the ident.</param>
        /// <param name="modifier">The access modifier.</param>
        /// <param name="searchForTemp">Indicates if we search for temp data only (temp idents)</param>
        /// <returns>The ident if any found.</returns>
        IIdent GetIdentFromSymbolicDictionary(string name, OperandScope scope, AccessModifier modifier, bool searchForTemp);

        /// <summary>
        /// Gets the ident from the symbolic dictionary.
        /// </summary>
        /// <param name="symbolicDictName">The name inside the symbolic dictionary.</param>
        /// <param name="scope">The scope of the ident.</param>
        /// <param name="searchForTemp">Indicates if we search for temp data only (temp idents)</param>
        /// <returns>The ident if any found.</returns>
        IIdent GetIdentFromSymbolicDictionary(string symbolicDictName, OperandScope scope, bool searchForTemp);

        /// <summary>
        /// Gets the access object information out of a navigator item.
        /// </summary>
        /// <param name="member">The member.</param>
        /// <param name="pathElement">The path element.</param>
        /// <param name="isIndexed">if set to <c>true</c> the access is indexed.</param>
        /// <param name="refIndices">The reference indices.</param>
        /// <param name="swType">The type.</param>
        /// <param name="arraySwType">The array type.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="name">The name.</param>
        /// <param name="bitSize">The bit size.</param>
        /// <param name="dereFlag">The dereference flag.</param>
        /// <param name="area">The parameter area.</param>
        void GetAccessObjectInfoOutOfNavigatorItem(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member, PathElement pathElement, bool isIndexed, out int[] refIndices, out IImType swType, out IImType arraySwType, out uint offset, out string name, out uint bitSize, out DerefFlags dereFlag, Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea area);

        /// <summary>
        /// Finds the indirect DB access.
        /// </summary>
        /// <param name="searchForTemp">Indicates if we search for temp data only (temp idents)</param>
        /// <param name="interfaceAccess">The interface access.</param>
        /// <param name="absOffset">The absolute offset.</param>
        /// <param name="width">The operand width.</param>
        /// <returns>The indirect DB access if any found.</returns>
        IIndirectDBAccess FindIndirectDBAccess(bool searchForTemp, IIdent interfaceAccess, uint absOffset, OperandWidth width);

        /// <summary>
        /// Finds the data type access.
        /// </summary>
        /// <param name="structurePath">The structure path.</param>
        /// <param name="searchForTemp">Indicates if we search for temp data only (temp idents)</param>
        /// <param name="modifier">The access modifier.</param>
        /// <returns>The data type access if any found.</returns>
        IDataTypeAccess FindDataTypeAccess(PathElement[] structurePath, bool searchForTemp, AccessModifier modifier = default(AccessModifier));

        /// <summary>
        /// Updates the L-stack always when a bit access is performed. Offset must be the offset
        /// of the data-type, since bit offset is incremented automatically
        /// </summary>
        /// <param name="bitSize">Size of the data-type which performs the bit access</param>
        /// <param name="absOffset">Absolute bit offset. The corresponding bit access will take place 
        /// after this bit</param>
        /// <param name="widestMemberSize">Size of the "widest" member performing the bit access (e.g.
        /// a structure)</param>
        /// <param name="lStackType">L-stack type which is asked for</param>
        /// <param name="absOffsetIsUnknown">if set to <c>true</c> [abs offset is unknown].</param>
        /// <returns>the current location of the L-stack (size)</returns>
        /// 
        /// <remarks>
        /// The method which calls this one MUST increment its local bit offset after this function
        /// returned
        /// </remarks>
        uint UpdateLStack(uint bitSize, uint absOffset, uint widestMemberSize, LocalStackStorageType lStackType, bool absOffsetIsUnknown);

        /// <summary>
        /// Finds the ident of the block interface info.
        /// </summary>
        /// <param name="block">The block element this interface info belongs to</param>
        /// <param name="searchForTemp">If set to <c>true</c>, this ident is installed for a temp area  (either existing or hypothetical)</param>
        /// <param name="respectCreationId"></param>
        /// <returns>Returns block interface info if any found. Returns null otherwise.</returns>
        IBlockInterfaceInfo FindBlockInterfaceInfo(ICodeBlockOperand block, bool searchForTemp, bool respectCreationId = true);

        /// <summary>
        /// Find the block interface ident. If a blockInterfaceInfoXml is specified then first the ident will
        /// be searched in the cache through matching alternative address and creationId and only if
        /// not found, the search will continue through the standard procedure of matching alternative address
        /// (and possibly hash).
        /// </summary>
        /// <param name="block">The block element this interface info belongs to</param>
        /// <param name="blockInterfaceInfoXml">The block interface info of cache.</param>
        /// <param name="searchForTemp">If set to <c>true</c>, this ident is installed for a temp area  (either existing or hypothetical)</param>
        /// <param name="respectCreationId"></param>
        /// <returns>Returns block interface info if any found, null otherwise</returns>
        IBlockInterfaceInfo FindBlockInterfaceInfo(ICodeBlockOperand block, BlockInterfaceInfoXmlType blockInterfaceInfoXml, bool searchForTemp, bool respectCreationId = true);

        #endregion

        #region ILookUp

        /// <summary>
        /// Gets the Root of the identmanager structure
        /// </summary>
        ICoreObject IdentManagerRootObject { get; }

        /// <summary>
        /// Finds the block in cache. Checks if block is in OB protection mode or not and filters the cache accordingly
        /// </summary>
        /// <param name="blockType">The block type.</param>
        /// <param name="blockNumber">The block number.</param>
        /// <param name="searchForTemp">Indicates if we search for temp data only (temp idents)</param>
        /// <param name="searchAbsBlock">Indicates whether search ABS block idents</param>
        /// <returns>Returns null if no type operand was found</returns>
        TypeOperand FindBlockInCache(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass blockType, int blockNumber, bool searchForTemp, bool searchAbsBlock = false);


        /// <summary>
        /// Finds blocks with same blocknumber (FB or FC) in cache. Checks if block is in OB protection mode or not and filters the cache accordingly
        /// </summary>
        /// <param name="blockNumber">The block number.</param>
        /// <param name="bDepDBIdent">Flag if block is also db type (FB or SFB)</param>
        /// <param name="searchForTemp">Indicates if we search for temp data only (temp idents)</param>
        /// <param name="searchAbsBlock">Indicates whether search ABS block idents</param>
        /// <returns>Returns null if no block were found.</returns>
        IList<DBBlock> FindDBInCache(int blockNumber, bool bDepDBIdent, bool searchForTemp, bool searchAbsBlock = false);

        /// <summary>
        /// Follow-up work for a hit of FindIdentAndAddLocation, applied to the found ident together
        /// with the given cross-reference location; the location may be null.
        /// </summary>
        void PostProcessFindIdentAndAddLocation(IIdent ident, Nullable<global::Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xRefLocation);

        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether deep check is required.
        /// </summary>
        bool IsDeepCheckRequired { get; set; }

        #region Properties

        
        #region Special

        /// <summary>
        /// Broker for ident change notifications inside the ident manager.
        /// </summary>
        IInternalIdentChangeBroker InternalChangeBroker { get; }

        /// <summary>
        /// Gets the symbol key factory.
        /// </summary>
        ISymbolKeyFactory SymbolKeyFactory { get; }

        /// <summary>
        /// Set while idents adapt in response to events; the flag has to be cleared again after the
        /// adaption completes.
        /// </summary>
        bool AdaptForEventingActive { get; set; }

        /// <summary>
        /// DeepCheck can be reset in NameChanged() (symbol in OnlyEquals area) and in FinishTransaction() (only if !(did_refeence_change))
        /// </summary>
        bool CanDeepCheckRequiredFlagBeResetInThisTransaction { get; set; }
        #endregion Special
        #endregion Properties

        /// <summary>
        /// Each strategy yields its own display-string provider, so one ident can be shown in
        /// several formats.
        /// </summary>
        IIdentDisplayStringProvider GetIdentDisplayStringProvider(IdentDisplayStringStrategies strategy);

        /// <summary>
        /// Scope that limits which symbols are visible.
        /// </summary>
        IRestrictedSymbolsScope RestrictedSymbolsScopeInstance { get; }

        /// <summary>
        /// Notification handler exposed to the notification subsystem.
        /// </summary>
        IIdentNotificationHandler NotificationHandler { get; }
    }

    /// <summary>
    /// Provides access to the external XRef-Location-Manager
    /// </summary>
    /// 
    /// <remarks>Defined as a sub-interface for temporary compatibility reasons</remarks>
    internal interface IExternalXRefLocationManagerSupport
    {
        /// <summary>
        /// Provides access to the external-API-wrapper of the XRef-Location-Manager
        /// </summary>
        IIdentCompatibleXRefLocationManager ExternalXRefLocationManager { get; }

    }
}
