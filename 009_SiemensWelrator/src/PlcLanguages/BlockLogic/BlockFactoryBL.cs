/*
 * Builds object-query strings that select blocks below a target object or a program unit, and
 * implements frame hooks for moving, checking and copying block core objects. BaseQueryString
 * assembles the using, select, from, where and order-by fragments in its constructors. Its two
 * subclasses supply only the FROM fragment, so the relation traversed differs while the filters
 * stay the same. OnCanMove records, for each moved object, the ids of OB events not parented by
 * code block data in the shared m_EventObject map. Copy handling looks up hook service ids through
 * ICompilerDescriptionService and loads the matching DLC. Editing-culture sign-in and sign-out
 * work as a pair: sign-in subscribes to one culture manager and sets the parser project encoding,
 * and sign-out unsubscribes and restores the default encoding.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library.Core;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.CheckRepair;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Block.Compiler;
using Siemens.Welrator.Lang.BlockHandling;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
using Siemens.Welrator.Lang.Toolbox.DocHandling;
using Siemens.Welrator.Lang.Toolbox.SPL;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.CompilerDescription.Interfaces;
using Siemens.Welrator.PlcLanguages.Document.Builder;
using Siemens.Welrator.PlcLanguages.Document.Comment;
using Siemens.Welrator.PlcLanguages.Document.HistoryDocument.Builder;
using Siemens.Welrator.PlcLanguages.EngineeringOfflineObjectModel.CodeGeneration.Impl.TIA;
using Siemens.Welrator.PlcLanguages.FileIO;
using Siemens.Welrator.PlcLanguages.FileIO.TiaXml;
using Siemens.Welrator.PlcLanguages.LanguagePackageManager.Interfaces;
using Siemens.Welrator.PlcLanguages.Load;
using Siemens.Welrator.PlcLanguages.Load.TIA;
using Siemens.Welrator.PlcLanguages.LoadableTypes;
using Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Model.BlockTypePool;
using Siemens.Welrator.PlcLanguages.Model.ClassResolution;
using Siemens.Welrator.PlcLanguages.Model.Config;
using Siemens.Welrator.PlcLanguages.Model.DAP;
using Siemens.Welrator.PlcLanguages.Model.DocumentTest;
using Siemens.Welrator.PlcLanguages.Model.Exceptions;
using Siemens.Welrator.PlcLanguages.Model.FL;
using Siemens.Welrator.PlcLanguages.Model.Idents;
using Siemens.Welrator.PlcLanguages.Model.OOP;
using Siemens.Welrator.PlcLanguages.ObjectFrame;
using Siemens.Welrator.PlcLanguages.ObjectFrame.Migration;
using Siemens.Welrator.PlcLanguages.Online.Model;
using Siemens.Welrator.PlcLanguages.Openness.Internal;
using Siemens.Welrator.PlcLanguages.ProDiagSv.Interfaces;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CastHelper;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.ProgramDescription;
using Siemens.Welrator.PlcLanguages.XRef.Model;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    #region Factory


    #region BlockFactory
    /// <summary>
    /// Factory to create IBlock from IDataBlock and ICodeBlock CoreObjects
    /// To be compatible with TIA, this factory should expose this service as IBlockService (identified as ServiceProvider.BlockService)
    /// = the "Engineering object realization" part of DataBlock.ServiceProvider.
    /// Standard methods:
    /// - GetCoreObject : get the VelraRa object from the CoreObject Id (with or without infinite recursion)
    /// - VelraRa creation : IBlockService is the "client part" of the factory that is in charge to create any component of an engineering object.
    /// - OnCopyRecursion : called recursively during object resursive copy (sub engineering objects)
    /// - OnCanCopy : default implementation (to be override)
    /// - OnCheck and OnRepair : Automatic consistency check/repair
    /// </summary>
    internal partial class BlockFactory : IBlockLookupLegacy, IBlockEventsLegacy,
        IObjectChangedHook, ICoreHook, IDeletingHook, IDeleteHook, ICommandTarget,
        IBusinessLogicObjectFactory, IDlc, IBlockServiceInternal, IBlockService, IBlockFactoryLegacy,
        ICopyHook, ICanCopyHook, IMoveHook, ICanMoveHook, ICheckRepairHook, IIecplObjectReleaseState
    {
        #region Class BaseQueryString

        /// <summary>
        /// Base class to build a query.
        /// This option appears, because DBs can also appear in self execute environments.
        /// The method should also be able to access blocks only specified language (BRIVOBEX/LAD e.g.)
        /// Only blocks, functions and DB are supported.
        /// </summary>
        private abstract class BaseQueryString
        {
            #region Query strings

            // DBs and FCs/FBs have their own blockmodels
            private const string s_UsingClause = "USING Siemens.Automation.DomainModel " +
                "USING Siemens.Welrator.Lang.Model.Blocks " +
                "USING Siemens.Welrator.Lang.Model.Idents " +
                "USING Siemens.Automation.ObjectFrame ";

            /// <summary>
            /// Ends with a space so the FROM fragment can be appended directly after it.
            /// </summary>
            private const string s_SelectClause = "SELECT block.OBJECTS ";

            /// <summary>
            /// {0} takes the BlockClass name, which must match a BlockType member; for example,
            /// BlockClass.FB yields Enum(BlockType.FB).
            /// </summary>
            private const string s_WhereClauseType = "block.IGeneralBlockSourceData.BlockType = Enum(BlockType.{0})";
            /// <summary>
            /// {0} is the block class name and {1} the ProgrammingLanguage name, both inserted
            /// through ToString.
            /// </summary>
            private const string s_WhereClauseTypeLanguage =
                "block.IGeneralBlockSourceData.BlockType = Enum(BlockType.{0}) " +
                "AND block.IGeneralBlockSourceData.BlockLanguage = Enum(ProgrammingLanguage.{1})";
            private const string s_WhereClauseLanguage = "block.IGeneralBlockSourceData.BlockLanguage = Enum(ProgrammingLanguage.{0})";

            /// <summary>
            /// The leading space keeps it apart from the preceding WHERE condition; results come
            /// back sorted by block number.
            /// </summary>
            private const string s_OrderByClause = " ORDER BY block.IGeneralBlockSourceData.Number ASC";
            private const string s_OrderByClauseUDT = " ORDER BY block.IGeneralBlockSourceData.Number ASC";

            #endregion

            #region Constructors

            /// <summary>
            /// Builds a query for one block class without a language filter. For BlockClass.FB
            /// through TargetQueryString over a target type named T, the result is "USING ...
            /// SELECT block.OBJECTS FROM OBJECTS(T) ta,
            /// ta-&gt;SWObjectsBelongingToMe&lt;CodeBlockData&gt; block WHERE
            /// block.IGeneralBlockSourceData.BlockType = Enum(BlockType.FB) ORDER BY
            /// block.IGeneralBlockSourceData.Number ASC".
            /// </summary>
            protected BaseQueryString(IObjectTypeInfo targetType, BlockClass type)
            {
                // Chooses the data model type named in the FROM clause; all code block classes
                // share one model, and DB uses another.
                string dataModel;
                switch (type)
                {
                    case BlockClass.OB:
                    case BlockClass.FB:
                    case BlockClass.FC:
                    case BlockClass.SFB:
                    case BlockClass.SFC:
                        dataModel = "CodeBlockData";
                        break;
                    case BlockClass.DB:
                        dataModel = "DataBlockData";
                        break;
                    // UDT, SDT and FBT get no WHERE clause because the data model type alone
                    // restricts the result. They return early using FromClauseUDT, and only UDT
                    // appends the ordering.
                    case BlockClass.UDT:
                        dataModel = "UserTypeData";
                        m_QueryString = s_UsingClause;
                        m_QueryString += s_SelectClause;
                        m_QueryString += string.Format(FromClauseUDT, targetType.FullName, dataModel);
                        m_QueryString += s_OrderByClause;
                        return;
                    case BlockClass.SDT:
                        dataModel = "SystemDatatypeData";
                        m_QueryString = s_UsingClause;
                        m_QueryString += s_SelectClause;
                        m_QueryString += string.Format(FromClauseUDT, targetType.FullName, dataModel);
                        return;
                    case BlockClass.FBT:
                        dataModel = "FunctionBlockTemplateData";
                        m_QueryString = s_UsingClause;
                        m_QueryString += s_SelectClause;
                        m_QueryString += string.Format(FromClauseUDT, targetType.FullName, dataModel);
                        return;
                    // Class and Method use the FullName of their data types, then continue to the
                    // common BlockType condition below.
                    case BlockClass.Class:
                        dataModel = ClassData.FullName;
                        break;
                    case BlockClass.Method:
                        dataModel = MethodData.FullName;
                        break;
                    // Any other BlockClass value is rejected, so no query is built with an unknown
                    // data model.
                    default:
                        throw new ArgumentException("The value " + type.ToString() + " is not allowed", "type");
                }
                m_QueryString = s_UsingClause;
                m_QueryString += s_SelectClause;
                // FromClause is an abstract property called from the base constructor, so
                // overrides run before the derived constructor body and must not rely on instance
                // state; both subclasses return constants.
                m_QueryString += string.Format(FromClause, targetType.FullName, dataModel);
                m_QueryString += "WHERE " + string.Format(s_WhereClauseType, type.ToString());
                m_QueryString += s_OrderByClause;
            }

            /// <summary>
            /// Filters by block class and language. Only code block classes and DB are accepted
            /// here, and no ORDER BY is appended.
            /// </summary>
            public BaseQueryString(IObjectTypeInfo targetType, BlockClass type, ProgrammingLanguage language)
            {
                // DB doesn't need a language attribute.
                string blockModel;
                switch (type)
                {
                    case BlockClass.OB:
                    case BlockClass.FB:
                    case BlockClass.FC:
                    case BlockClass.SFB:
                    case BlockClass.SFC:
                        blockModel = "CodeBlockData";
                        break;
                    case BlockClass.DB:
                        blockModel = "DataBlockData";
                        break;
                    default:
                        throw new ArgumentException("The value " + type.ToString() + " is not allowed", "type");
                }
                // NONE is rejected rather than producing a condition on
                // Enum(ProgrammingLanguage.NONE).
                if (language == ProgrammingLanguage.NONE)
                {
                    throw new ArgumentException("The value " + language.ToString() + " is not allowed", "language");
                }

                m_QueryString = s_UsingClause;
                m_QueryString += s_SelectClause;
                m_QueryString += string.Format(FromClause, targetType.FullName, blockModel);
                m_QueryString += "WHERE " + string.Format(s_WhereClauseTypeLanguage, type.ToString(), language.ToString());
            }

            /// <summary>
            /// Language-only query over both the code and data block models, listed together in the
            /// generic argument, with neither a type filter nor ordering.
            /// </summary>
            public BaseQueryString(IObjectTypeInfo targetType, ProgrammingLanguage language)
            {
                // DB doesn't need a language attribute.
                if (language == ProgrammingLanguage.NONE)
                {
                    throw new ArgumentException("The value " + language.ToString() + " is not allowed", "language");
                }

                m_QueryString = s_UsingClause;
                m_QueryString += s_SelectClause;
                m_QueryString += string.Format(FromClause, targetType.FullName, "CodeBlockData, DataBlockData");
                m_QueryString += "WHERE " + string.Format(s_WhereClauseLanguage, language.ToString());
            }

            #endregion Constructors

            #region Functions

            /// <summary>
            /// Supplies the FROM fragment, with {0} for the target type full name and {1} for the
            /// data model name.
            /// </summary>
            protected abstract string FromClause { get; }

            /// <summary>
            /// FROM fragment used only for UDT, SDT and FBT.
            /// </summary>
            protected abstract string FromClauseUDT { get; }

            public string String
            {
                get { return this.m_QueryString; }
            }

            #endregion Functions

            #region Attributes

            /// <summary>
            /// Set once in the constructor; String returns it unchanged.
            /// </summary>
            private readonly string m_QueryString;

            #endregion Attributes
        }

        #endregion Classes

        #region Constructors and methods

        #region Hooks

        #region ICanMoveHook Members

        /// <summary>
        /// Validates both arguments, records the OB events of a moved code block, and allows the
        /// move unless the target unit denies the source element.
        /// </summary>
        bool ICanMoveHook.OnCanMove(Siemens.Automation.ObjectFrame.Meta.Action action, ICoreObject moveObject, ICopyContext copyContext)
        {
            if (moveObject == null)
            {
                throw new ArgumentNullException("moveObject");
            }
            if (copyContext == null)
            {
                throw new ArgumentNullException("copyContext");
            }

            // Only objects whose IECPL object is an IPlusCodeBlock have OB events to record; all
            // others go straight to the unit check.
            if (moveObject.GetIECPLObject() is IPlusCodeBlock codeBlock)
            {
                IOBEventManager eventManager = codeBlock.GetLanguageService<IOBEventManager>();
                // When no IOBEventManager is available, the result is null and recording is
                // skipped.
                Siemens.Automation.ObjectFrame.ICoreObjectCollection eventObjects =
                    eventManager?.GetEvents(moveObject);
                if (eventObjects != null)
                {
                    List<ObjectId> filteredEventObjects = new List<ObjectId>();
                    foreach (Siemens.Automation.ObjectFrame.ICoreObject eventObject in eventObjects)
                    {
                        // Events whose parent is code block data are left out, so the list holds
                        // only events attached elsewhere.
                        if (!IsEventRelatedToCodeBlockData(eventObject))
                        {
                            filteredEventObjects.Add(eventObject.Id);
                        }
                    }

                    // The first list stored for an object id is kept, and a repeated call for the
                    // same id does not replace it; an empty list is still stored.
                    if (!m_EventObject.ContainsKey(moveObject.Id))
                    {
                        m_EventObject.Add(moveObject.Id, filteredEventObjects);
                    }
                }
            }
            // The result depends only on the unit rule, not on the event recording above.
            return !UnitCopyAndMoveHelper.IsSourceUnitElementDeniedByTargetUnit(moveObject, copyContext.TargetParent);
        }

        #endregion

        #region IIecplObjectReleaseState members for IO and digits

        int IIecplObjectReleaseState.GetCurrentReleaseCount()
        {
            // Exposes CurrentReleaseCount through the interface as an int.
            return (int)CurrentReleaseCount;
        }

        #endregion

        /// <summary>
        ///  Perform consistency check.
        /// </summary> 
        /// <param name="objectToCheckRepair">object to be checked and repaired </param>
        /// <param name="repair">Signal to Command if Repair is performed or not</param>
        /// <param name="info">Provides the result of the check</param>
        void ICheckRepairHook.OnCheckRepair(
            ICoreObject objectToCheckRepair,
            bool repair,
            Siemens.Automation.ObjectFrame.CheckRepair.ICheckRepairInfo info)
        {
            if (objectToCheckRepair == null)
            {
                throw new ArgumentNullException("objectToCheckRepair");
            }

            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // Only the check pass does work; with repair set, this hook does nothing. The check
            // runs as the command IECPL.Consistency.PECheckConsistency, with info passed as its
            // CheckRepairInfo argument.
            if (!repair)
            {
                CheckRepairBL.CheckObjectFromPESide(WorkingContext.GetCommonService<ICommandProcessor>(), objectToCheckRepair, info);
            }
        }
        #endregion Hooks

        #region Common

        #region GetCoreObject

        /// <summary>
        /// Gets the core object of an object give a System.Object.
        /// Returns null, if the object is no core object or does not serve a core object.
        /// </summary>
        /// <param name="commandobject">reader of the command</param>
        /// <returns>core object of reader</returns>
        private static ICoreObject GetCoreObject(object commandobject)
        {
            // Tries three sources in order and the first non-null wins: the object itself as
            // ICoreObject, the CoreObject of an IBlock, then an ICoreObject service exposed by the
            // object.
            return commandobject as ICoreObject ??
                (commandobject as IBlock)?.CoreObject ??
                ServiceProviderHelper.AccessService<ICoreObject>(commandobject);
        }

        #endregion GetCoreObject

        private static Siemens.Automation.ObjectFrame.ICoreObject GetCommandObject(Siemens.Automation.CommonServices.ICommand command)
        {
            Siemens.Automation.ObjectFrame.ICoreObject commandObject = null;

            // Exactly one command object is required. With zero or several, the context object is
            // tried instead, and null is returned when that is also absent.
            if ((command.CommandObjects != null) && (command.CommandObjects.Count == 1))
            {
                // get DB from HistoryEditor
                commandObject = (command.CommandObjects[0] as BrowsableSelection)?.SelectedObject as Siemens.Automation.ObjectFrame.ICoreObject
                    ?? GetCoreObject(command.CommandObjects[0]);
            }
            else if (command.ContextObject != null) // get DB from PLC-Type Library Editor
            {
                // A selection wrapper is unpacked first; if it holds no core object, the context
                // object itself is tried as a core object.
                commandObject = (command.ContextObject as BrowsableSelection)?.SelectedObject as Siemens.Automation.ObjectFrame.ICoreObject;
                if (commandObject == null)
                {
                    commandObject = command.ContextObject as Siemens.Automation.ObjectFrame.ICoreObject;
                }
            }
            return commandObject;
        }

        #endregion Common

        /// <summary>
        /// Gets the target type of a block in the block collection 
        /// (ProgUnitBlocksOnController folder under the station / CPU).
        /// It could be not the controller e.g. for CBA closed shops runtime instances.
        /// </summary>
        /// <param name="child">core object of a block</param>
        /// <returns>the target type</returns>
        private ICoreObject GetTargetObject(Siemens.Automation.ObjectFrame.ICoreObject child)
        {
            // Null ends the recursion once the climb passes the root, so a child with no matching
            // ancestor yields null.
            if (child == null)
            {
                return null;
            }

            // When GetTarget returns null, the child itself is tested.
            Siemens.Automation.ObjectFrame.ICoreObject target = child.GetTarget() ?? child;

            Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo type = target.GetObjectType();
            // Accepted kinds are the controller, the online controller and a card reader slot;
            // anything else moves the search one level up.
            if(!(type.IsTypeOf(m_ControllerTargetTypeInfo)
                || type.IsTypeOf(m_OnlineControllerTargetTypeInfo)
                || type.IsTypeOf(CardReaderSlotData.FullName)))
            {
                // The climb continues from the child's parent, not from the object returned by
                // GetTarget.
                target = child.GetParent();
                return GetTargetObject(target);
            }

            return target;
        }

        #region OnCopy

        /// <summary>
        /// Called during the copy/move operation.
        /// </summary>
        /// <param name="sourceObject">object to be copied here</param>
        /// <param name="targetObject">parent where sourceObject will be inserted</param>
        private static void OnCopyLibraryType(Siemens.Automation.ObjectFrame.ICoreObject sourceObject, ICoreObject targetObject)
        {
            // Distinguishes a library object without a linked library type target from every other
            // source.
            if (
                sourceObject.IsInsideLibaryEnvironment() && sourceObject.GetLinkedObject(CoreLibraryType.Target) == null
                )
            {
                // The create hook runs only when the copy lands in a PLC environment; copies into
                // other environments are left as they are.
                if (targetObject.Context.EnvironmentType == EnvironmentType.PLC)
                {
                    IIECPLObject iecplObject = targetObject.GetIECPLObject();
                    if (iecplObject != null)
                    {
                        // Treats the copy like a newly pasted object for the create hook.
                        ExecuteCreateHookForIecplObject(iecplObject, HookingContext.CopyOrPasteObject);
                    }
                }
            }
            else
            {
                // In the other case, a copy whose source is derived from another object is deleted
                // again, so no derived copy remains at the target.
                if (sourceObject.GetLinkedObject(CoreObject.IsDerivedFrom) != null)
                {
                    targetObject.Delete();
                }
            }
        }

        /// <summary>
        /// The compiler description service chooses the hook per object; a null or empty id means
        /// no create hook applies.
        /// </summary>
        private static void ExecuteCreateHookForIecplObject(IIECPLObject iecplObject, HookingContext hookingContext)
        {
            DlcLocater locater = iecplObject.DlcLocater();
            string createHookServiceId = locater.GetCommonService<ICompilerDescriptionService>().
                GetCreateHookForIecplObject(iecplObject);

            if (!string.IsNullOrEmpty(createHookServiceId))
            {
                IIECPLCreateHook createHook = locater.LoadDlc<IIECPLCreateHook>(createHookServiceId);
                createHook.OnCreate(iecplObject, hookingContext);
            }
        }
        
        #endregion

        /// <summary>
        ///  Executes the IECPLCopyHook for move object, if exists
        /// </summary>
        internal static bool ExecuteCopyHook(Siemens.Automation.ObjectFrame.Meta.Action action, Siemens.Automation.ObjectFrame.ICoreObject sourceObject,
            Siemens.Automation.ObjectFrame.ICoreObject targetObject, Siemens.Automation.ObjectFrame.ICopyContext copyContext)
        {
            // The hook id is looked up for the target object, not for the source.
            DlcLocater locater = targetObject.DlcLocater();
            String copyHookServiceId = locater.GetCommonService<ICompilerDescriptionService>().GetCopyHook(targetObject);
            // Returns true whenever a copy hook id is configured, whether the hook ran or was
            // skipped, and false only when none is configured.
            if (!string.IsNullOrEmpty(copyHookServiceId))
            {
                IIECPLCopyHook copy = locater.TryLoadDlc<IIECPLCopyHook>(copyHookServiceId);
                // A null DLC has two meanings. If the DLC can run in this working context, it
                // lacks IIECPLCopyHook and BlockLogicException is raised; otherwise it cannot run
                // here and the copy proceeds.
                if (copy == null)
                {
                    if (CompilerDescriptionService.DlcCanRunInWorkingContextEnvironment(copyHookServiceId, locater.WorkingContext))
                    {
                        //the dlc is not an instance of IIecplCopyHook but is in the working context
                        throw new BlockLogicException("DLC with serviceId '" +
                           copyHookServiceId + "' doesn't implement interface IIECPLCopyHook");
                    }
                    //when the dlc can't run in the working context environment
                    return true;
                }
                else
                {
                    copy.OnCopy(action, sourceObject, targetObject, copyContext);
                }
                return true;
            }
            return false;

        }

        #region Member functions

        /// <summary>
        /// handles the editing culture changed event
        /// </summary>
        private void SignInEditingCultureChangedEvent(ICoreContext context)
        {
            // Sign-out clears this subscription; see SignOutEditingCultureChangedEvent.
            //ignore this event during the code library generation, otherwise the code-page gets overwritten
            if (ApplicationContext<PlcLibraryGeneration>.IsRunning)
            {
                return;
            }

            // A read-only context is not subscribed and m_ContextIsWritable is left as it was.
            if (context.IsReadOnly)
            {
                return;
            }

            // Records that the project encoding was changed here, which
            // SignOutEditingCultureChangedEvent uses to decide whether to restore
            // Encoding.Default.
            m_ContextIsWritable = true;
            Siemens.Automation.ObjectFrame.ICultureManager cultureManager = context.GetCultureManager();
            // Applies the current editing culture at once instead of waiting for the first change
            // event.
            OnEditingCultureChanged(cultureManager, null);
            // Detaching from the previous manager first keeps at most one subscription, so a
            // repeated sign-in does not register the handler twice.
            if (m_EditingCultureManager != null)
            {
                m_EditingCultureManager.EditingCultureChangedEvent -= OnEditingCultureChanged;
            }
            cultureManager.EditingCultureChangedEvent += OnEditingCultureChanged;
            m_EditingCultureManager = cultureManager;
        }

        /// <summary>
        /// Culture manager currently subscribed to; null after sign-out or before any sign-in.
        /// </summary>
        private Siemens.Automation.ObjectFrame.ICultureManager m_EditingCultureManager;

        private void SignOutEditingCultureChangedEvent()
        {
            if (m_EditingCultureManager != null)
            {
                m_EditingCultureManager.EditingCultureChangedEvent -= OnEditingCultureChanged;
                m_EditingCultureManager = null;
            }
            // The encoding is reset only when a sign-in on a writable context changed it.
            if (m_ContextIsWritable)
            {
                ParserUtilities.SetProjectEncoding(Encoding.Default);
            }
        }

        /// <summary>
        /// The handler is static, so the same delegate can be removed from any manager; the sender
        /// must be an ICultureManager or the cast throws. For example, an editing culture with ANSI
        /// code page 1252 sets Encoding.GetEncoding(1252) as the project encoding.
        /// </summary>
        private static void OnEditingCultureChanged(object sender, EventArgs e)
        {
            ParserUtilities.SetProjectEncoding(
                Encoding.GetEncoding(((Siemens.Automation.ObjectFrame.ICultureManager)sender).EditingCulture.TextInfo.ANSICodePage));
        }

        /// <summary>
        /// Used by OnCanMove to drop events whose parent object is code block data.
        /// </summary>
        private bool IsEventRelatedToCodeBlockData(Siemens.Automation.ObjectFrame.ICoreObject eventObject)
        {
            return eventObject.GetParent().IsCodeBlockData();
        }

        #endregion Member functions

        #endregion Constructors and methods

        #region TargetQueryString
        /// <summary>
        /// Query string for FCs, FBs and DBs.
        /// 
        /// The function should also be able to access blocks with only the specified language (BRIVOBEX/LAD e.g.)
        /// Only blocks, functions and DB are supported.
        /// </summary>
        private class TargetQueryString : BaseQueryString
        {
            #region Query strings
            /// <summary>
            /// {0} is the target type full name and {1} the data model; blocks are reached from
            /// each target object over the SWObjectsBelongingToMe relation.
            /// </summary>
            private const string s_FromClause = "FROM OBJECTS({0}) ta, " +
                "ta->SWObjectsBelongingToMe<{1}> block ";

            /// <summary>
            /// Same text as s_FromClause, so UDT, SDT and FBT queries traverse the same relation as
            /// the other block classes.
            /// </summary>
            private const string s_FromClauseUDT = "FROM OBJECTS({0}) ta, " +
            "ta->SWObjectsBelongingToMe<{1}> block ";
            #endregion

            #region Constructors

            /// <summary>
            /// Each constructor forwards to the matching base constructor, which does all of the
            /// query building.
            /// </summary>
            public TargetQueryString(IObjectTypeInfo targetType, BlockClass type)
                : base(targetType, type)
            {
            }

            public TargetQueryString(IObjectTypeInfo targetType, BlockClass type, ProgrammingLanguage language)
                : base(targetType, type, language)
            {
            }

            public TargetQueryString(IObjectTypeInfo targetType, ProgrammingLanguage language)
                : base(targetType, language)
            {
            }
            #endregion

            #region Functions

            protected override string FromClause { get { return s_FromClause; } }

            protected override string FromClauseUDT { get { return s_FromClauseUDT; } }

            #endregion
        }
        #endregion

        #region ProgramUnitQueryString

        /// <summary>
        /// Query string for FCs, FBs and DBs.
        /// The method should also be able to access blocks only specified language (BRIVOBEX/LAD e.g.)
        /// Only blocks, functions and data block are supported.
        /// </summary>
        private class ProgramUnitQueryString : BaseQueryString
        {
            #region Query strings
            /// <summary>
            /// Blocks are reached from program unit objects over the inverse unit-element relation
            /// instead of the target relation.
            /// </summary>
            private const string s_FromClause = "FROM OBJECTS({0}) ta, " +
                "ta->SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse<{1}> block ";
            /// <summary>
            /// Identical to s_FromClause, so the UDT-style queries use the same relation.
            /// </summary>
            private const string s_FromClauseUDT = "FROM OBJECTS({0}) ta, " +
                "ta->SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse<{1}> block ";

            #endregion

            #region Constructors
            /// <summary>
            /// Forwards to the base; only the FROM fragment differs from TargetQueryString.
            /// </summary>
            public ProgramUnitQueryString(IObjectTypeInfo targetType, BlockClass type)
                : base(targetType, type)
            {
            }

            public ProgramUnitQueryString(IObjectTypeInfo targetType, BlockClass type, ProgrammingLanguage language)
                : base(targetType, type, language)
            {
            }

            public ProgramUnitQueryString(IObjectTypeInfo targetType, ProgrammingLanguage language)
                : base(targetType, language)
            {
            }
            #endregion

            #region Functions

            protected override string FromClause { get { return s_FromClause; } }

            protected override string FromClauseUDT { get { return s_FromClauseUDT; } }
            #endregion
        }
        #endregion
    }
    #endregion
    #endregion
}
