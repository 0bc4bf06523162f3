/*
 * Opens a search dialog over the PLC targets and program units related to the current selection,
 * then opens the object picked there. UpdateCommandUI decides whether the command is enabled or
 * visible from the invoking view ID, the resolved context objects and a whole-PLC setting. Execute
 * resolves the same context objects, builds a search context from them and shows the dialog with a
 * session state kept by this instance. Both paths go through GetContextObjects. It maps command
 * objects to core objects directly, through service providers or by walking up the navigator's
 * parent nodes. It then expands them into targets plus their units, falling back to every
 * controller target with its units when the selection gives nothing usable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Online.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion;
using DeviceData = Siemens.Welrator.HwConfiguration.Model.DeviceData;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchAndOpen
{
    #region SearchAndOpenCommand

    /// <summary>
    /// The command target registers one instance per attach, so m_SessionState and the cached
    /// settings service live as long as that instance.
    /// </summary>
    internal class SearchAndOpenCommand : CommandTargetBase
    {
        public IWorkingContext WorkingContext { get; }
        /// <summary>
        /// Key under which the command arguments carry the ID of the view that invoked the command;
        /// read by GetViewIdFromArguments.
        /// </summary>
        private const string c_ViewIdArgumentKey = "ViewId";
        public const string CommandID = "IECPL.BlockEditorFrame.SearchAndOpen";
        /// <summary>
        /// Ending of view IDs for the right-hand side of a compare editor; together with an online
        /// target among the context objects it keeps the command disabled there.
        /// </summary>
        private static readonly string s_CompareSuffix = ".Right";
        /// <summary>
        /// Full type names compared as strings against GetObjectType().FullName; the two online
        /// block names keep navigator selection from being attempted after an online block is
        /// opened.
        /// </summary>
        private static readonly string s_S7ControllerOnlineTargetData = S7ControllerOnlineTargetData.FullName;
        private static readonly string s_OnlineCodeBlockData = OnlineCodeBlockData.FullName;
        private static readonly string s_OnlineDataBlockData = OnlineDataBlockData.FullName;
        private static readonly string s_UnitData = UnitData.FullName;
        private static readonly string s_OnlineUnitData = OnlineUnitData.FullName;
        /// <summary>
        /// Boolean setting that makes TryGetCoreObjectsFromCommandObjects resolve whole PLCs from
        /// any selected module, and changes how HSystem secondary PLCs gate the command.
        /// </summary>
        private const string c_SettingId_WholePLCSupport = "Welrator/Lang/Frame/SearchAndOpenSettings/SearchAndOpenWholePLCSupport";

        /// <summary>
        /// Passed to every dialog shown by this instance, so the auto-completion session carries
        /// over from one search to the next.
        /// </summary>
        private readonly SearchAndOpenSessionState m_SessionState = new SearchAndOpenSessionState();
        private ISettingsService m_SettingsService = null;

        /// <summary>
        /// Resolves the settings service from the working context on first use and caches it in
        /// m_SettingsService for later calls.
        /// </summary>
        private ISettingsService SettingsService
        {
            get
            {
                return this.m_SettingsService ?? (this.m_SettingsService = WorkingContext.GetCommonService<ISettingsService>());
            }
        }

        /// <summary>
        /// WhiteList of all known views in Windows-Explorer, ECPL-Editors and diag-screens.
        /// Meaning: These are the view ID patterns where the search should work.
        /// CompareView with online is in an extra method
        /// </summary>
        private static readonly string[] s_SupportedViewIds = new[]
{
            "Siemens.Automation.FrameApplication.Navigation.Device.ReferenceProjectView", // Windows Explorer
            "Siemens.Automation.FrameApplication.Navigation.Device.Tree.ServerView", // Windows Explorer
            "Siemens.Automation.FrameApplication.Navigation.Device.Tree", // Windows Explorer
            "Siemens.Welrator.PlcLanguages.PLFrame.*", // LAD/FBD&STL-Editors
            "Siemens.Welrator.PlcLanguages.InterfaceEditor.*", // LAD/FBD&STL-Editors
            "Siemens.Welrator.PlcLanguages.CompareEditor.*", // Compare Editors
            "Siemens.Welrator.PlcLanguages.BRIVOBEXEditor.*", // BRIVOBEX-Editor
            "Siemens.Welrator.PlcLanguages.GraphEditor.*", // Graph-Editor
            "Siemens.Welrator.PlcLanguages.TagTableViewer.*", // Monitor&Force
            "Siemens.Welrator.Lang.ProDiagSv.*", // Diag-Screens
            "Siemens.Welrator.PlcLanguages.VATViewer.*", // VAT-Editor
        };

        /// <summary>
        /// Only objects whose type full name equals one of these entries enable the command; see
        /// IsSupportedTargetType.
        /// </summary>
        private static readonly string[] s_SupportedTargetTypeNames = new[]
{
            S7ControllerTargetData.FullName,
            s_S7ControllerOnlineTargetData,

            s_UnitData,
            s_OnlineUnitData,
        };

        /// <summary>
        /// Throws on null because every service and DLC lookup in this class goes through
        /// WorkingContext.
        /// </summary>
        public SearchAndOpenCommand(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            WorkingContext = workingContext;
        }

        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // A null result only comes from a core context that could not be loaded; the command
            // then reports Processed without showing the dialog.
            var sourceObjects = GetContextObjects(command.CommandObjects);
            if (sourceObjects == null)
            {
                return new CommandResult(CommandReturnCodes.Processed);
            }

            var autoCompletionServiceProvider = new AutoCompletionServiceProvider(WorkingContext);
            // The dialog searches over the resolved context objects and lists only matching
            // auto-completion entries.
            var sessionContext = SearchAndOpenContext.Create(sourceObjects.ToArray(), autoCompletionServiceProvider, AutoCompletionListMode.MatchingOnly);
            var solutionProvider = new SearchAndOpenSolutionProvider(sessionContext);

            // Blocks until the dialog closes; target is the picked object, and a null target is
            // treated like a cancel.
            var dialogResult = SearchAndOpenDialogForm.ShowDialog(out var target, solutionProvider, m_SessionState);
            if (dialogResult == DialogResult.OK && target != null)
            {
                // Opening goes through the platform command processor with the
                // Application.EditObject command instead of creating an editor here.
                var commandProcessor = WorkingContext.DlcManager.LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor);
                var openTargetCommand = commandProcessor.CreateCommand("Application.EditObject", new List<ICoreObject> { target }, null);
                commandProcessor.Execute(openTargetCommand);
                // if we open a program folder we always want to select something in the program
                // navigator, especially in the online cases this action is not possible
                if (!target.IsTypeOf(s_OnlineCodeBlockData)
                    && !target.IsTypeOf(s_OnlineDataBlockData))
                {
                    var gotoNavigationFacade = new GotoNavigationFacade(commandProcessor);
                    gotoNavigationFacade.TrySelectInPnv(target);
                }
            }

            // Processed is returned whether the dialog was cancelled or an object was opened.
            return new CommandResult(CommandReturnCodes.Processed);
        }

        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }

            // Starts disabled so that every early return below leaves the command off; the method
            // returns true on every path.
            updateUI.Enabled = false;

            // A missing or non-string ViewId argument gives null, which IsSupportedViewId rejects.
            var viewId = GetViewIdFromArguments(command.Arguments);
            if (!IsSupportedViewId(viewId))
            {
                return true;
            }

            // Uses the same resolution as Execute, so an empty selection is checked against all
            // controller targets and units; a null result leaves the command disabled.
            var contextObjects = GetContextObjects(command.CommandObjects);
            if (contextObjects != null)
            {
                // With the setting on, a lone secondary PLC hides the command, while a secondary
                // PLC selected together with other modules goes on to the normal checks. With it
                // off, any secondary PLC disables the command, and a lone one also hides it.
                if (IsWholePlcSupportEnabled())
                {
                    if (contextObjects.Any(IsHsystemSecondaryPlc) == true && contextObjects.Count == 1)
                    {
                        updateUI.Enabled = false;
                        updateUI.Visible = false;
                        return true; // selected secondary device is only allowed together with other modules
                    }
                }
                else // disable search if HSystem secondary CPU is selected
                {
                    if (contextObjects.Any(IsHsystemSecondaryPlc))
                    {
                        updateUI.Enabled = false;
                        if (contextObjects.Count == 1)
                        {
                            updateUI.Visible = false;
                        }

                        return true;
                    }
                }

                // On the online side of an offline/online compare the command stays disabled;
                // otherwise one supported target or unit type among the context objects is enough.
                // viewId is non-null here because IsSupportedViewId accepted it.
                if (!IsOnlineViewFromOfflineOnlineCompare(viewId, contextObjects))
                {
                    updateUI.Enabled = contextObjects.Any(IsSupportedTargetType);
                }
            }

            return true;
        }
        /// <summary>
        /// True only for an object whose target info reports the HSystem secondary PLC role; a null
        /// object or missing target info counts as not secondary.
        /// </summary>
        private bool IsHsystemSecondaryPlc(ICoreObject target)
        {
            if (target == null)
            {
                return false; // safe is safe
            }

            // HSystem can be found if a target is selected in the navigator
            var targetInfo = target.GetTargetInfo();
            if (targetInfo == null)
            {
                return false;
            }
            return targetInfo.HSystem == HSystem.Secondary_Plc;
        }

        /// <summary>
        /// Queries the settings service on each call, so UpdateCommandUI and Execute each read the
        /// value current at that moment.
        /// </summary>
        internal bool IsWholePlcSupportEnabled()
        {
            return SettingsService.GetValue<bool>(c_SettingId_WholePLCSupport);
        }


        #region internal methods

        /// <summary>
        /// Returns null only when the core context cannot be loaded. An empty selection, a
        /// selection containing the project, or one that resolves to nothing all fall back to every
        /// controller target with its units.
        /// </summary>
        internal IList<ICoreObject> GetContextObjects(IList commandObjects)
        {
            var coreContext = TryLoadCoreContext();
            if (coreContext == null)
            {
                return null;
            }

            // If the Compare dialog is opened main side and right side of the compare dialog are
            // both CoreObjects of type UnitData or Target, this is reflected in the result of the
            // TryGetCoreObjectsFromCommandObjects method call The user can decide, with which side
            // of the compare command we start.
            var commandCoreObjects = TryGetCoreObjectsFromCommandObjects(commandObjects, coreContext);
            // Example: selecting the project node yields a ProjectData object, which widens the
            // search to the whole project.
            if (!commandCoreObjects.Any() || ContainsTheProject(commandCoreObjects, coreContext))
            {
                return GetAllTargetsAndUnits(coreContext);
            }

            var contextObjects = TryGetContextObjects(commandCoreObjects, coreContext);
            if (contextObjects.Any())
            {
                return contextObjects;
            }
            return GetAllTargetsAndUnits(coreContext);
        }

        /// <summary>
        /// GetContextObjects treats a null result as no context and stops there.
        /// </summary>
        private ICoreContext TryLoadCoreContext()
        {
            return WorkingContext.DlcManager.LoadByDlcId<ICoreContext>(DlcIds.Platform.ObjectFrame.CoreContext);
        }

        /// <summary>
        /// Never returns null. With the whole-PLC setting on, each command object is turned into
        /// controller targets, either its own target, a target among its navigator parents or the
        /// targets under a device. If that gives nothing, or the setting is off, each command
        /// object is mapped to one core object, with nulls and duplicates dropped.
        /// </summary>
        private IList<ICoreObject> TryGetCoreObjectsFromCommandObjects(IList commandObjects, ICoreContext coreContext)
        {
            var result = new List<ICoreObject>();
            if (commandObjects == null)
            {
                return result;
            }

            if (IsWholePlcSupportEnabled())
            {
                // Select a module belonging to one PLC for search and open -> then all information that are supported by this plc are available.
                var genericBrowser = WorkingContext.DlcResolver.Get<IGenericBrowser>();
                // The browser is initialised on the project navigator, whose parent chain
                // GetObjectFromBrowsable walks.
                genericBrowser?.InitBrowser("ProjectNavigator");
               
                if (genericBrowser != null)
                {
                    foreach (var commandObject in commandObjects)
                    {
                        // CoreObject
                        var coreObject = GetCoreObjectFromCommandObject(commandObject);
                        if (coreObject != null)
                        {
                            // A selected block or unit counts as its owning target, and continue
                            // skips the browsable walk. If that target is already collected, the
                            // same object still goes through the browsable and device checks
                            // below.
                            var coreTarget = coreObject.GetTarget();
                            if (coreTarget != null && !result.Contains(coreTarget))
                            {
                                result.Add(coreTarget);
                                continue;
                            }
                        }

                        // Browsable
                        var browsable = commandObject as IBrowsable;
                        if (browsable != null)
                        {
                            // look for Target through browsable
                            var target = GetObjectFromBrowsable(browsable, coreContext, genericBrowser, IsTarget);
                            if (target != null && !result.Contains(target))
                            {
                                result.Add(target);
                                continue;
                            }

                            // A device is searched among the parents only when the command object
                            // gave no core object, so a device node can still be expanded to its
                            // modules.
                            if (coreObject == null)
                            {
                                coreObject = GetObjectFromBrowsable(browsable, coreContext, genericBrowser, IsDevice);
                            }
                        }

                        // take also the devices and then gather all modules from the device
                        if (coreObject != null && IsDevice(coreObject, coreContext))
                        {
                            var children = coreObject.GetLinkedObjects(CoreObject.Children);
                            if (children != null)
                            {
                                // Adds each controller target among the device's direct children
                                // once; other children are skipped.
                                foreach (ICoreObject iCoreObject in children)
                                {
                                    if (IsTarget(iCoreObject, coreContext) && !result.Contains(iCoreObject))
                                    {
                                        result.Add(iCoreObject);
                                    }
                                }
                            }
                        }
                    }
                }

                // An empty result falls through to the one-to-one mapping below.
                if (result.Any())
                {
                    return result;
                }
            }

            // Old implementation
            result = commandObjects.OfType<object>()
                .Select(GetCoreObjectFromCommandObject)
                .ExcludeNull()
                .Distinct()
                .ToList();

            return result;
        }

        /// <summary>
        /// Tries in order the object itself, an ISearchAndOpenSupport service's ControllerTarget,
        /// an ICoreObject service, then a FolderData service, and returns null if none applies.
        /// When ISearchAndOpenSupport is present, its ControllerTarget is returned as is, without
        /// trying the later services.
        /// </summary>
        private ICoreObject GetCoreObjectFromCommandObject(object commandObject)
        {
            // We got an "simple" CoreObject
            var coreObject = commandObject as ICoreObject;
            if (coreObject != null)
            {
                return coreObject;
            }

            var serviceProvider = commandObject as IServiceProvider;
            if (serviceProvider != null)
            {
                // Check the Behavior class in ProgEdCli\Editor\SearchAndOpen ;do NOT extend from the Behavior class
                var searchAndOpenSupport = serviceProvider.GetService<ISearchAndOpenSupport>();
                if (searchAndOpenSupport != null)
                {
                    return searchAndOpenSupport.ControllerTarget;
                }

                // The ProgramUnit/Controller Target of the editor content
                coreObject = serviceProvider.GetService<ICoreObject>();
                if (coreObject != null)
                {
                    return coreObject;
                }

                // The FolderData that represent project/controller target/... data structure
                coreObject = serviceProvider.GetService(typeof(FolderData)) as ICoreObject;
                if (coreObject != null)
                {
                    return coreObject;
                }
            }

            return null;
        }

        /// <summary>
        /// True if any object's type info is the ProjectData type from the meta model.
        /// </summary>
        private bool ContainsTheProject(IList<ICoreObject> coreObjects, ICoreContext coreContext)
        {
            var projectDataTypeInfo = coreContext.Meta.GetObjectType(ProjectData.TypeId);
            return coreObjects.Any(o => o.GetObjectType() == projectDataTypeInfo);
        }

        /// <summary>
        /// Every offline controller target, each preceded by its units; see
        /// GetAllControllerTargetsWithUnits for the order.
        /// </summary>
        private IList<ICoreObject> GetAllTargetsAndUnits(ICoreContext coreContext)
        {
            var allControllerTargets = GetAllControllerTargets(coreContext);
            return GetAllControllerTargetsWithUnits(allControllerTargets);
        }

        /// <summary>
        /// Expands each object, flattens the results and drops nulls and duplicates.
        /// </summary>
        private List<ICoreObject> TryGetContextObjects(IList<ICoreObject> coreObjects, ICoreContext coreContext)
        {
            return coreObjects.SelectMany(co => TryGetContextObjects(co, coreContext))
                .ExcludeNull()
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// A controller target gives its units plus itself, and a program units folder gives the
        /// units of its target without the target. Any other object gives its base unit data; a
        /// null there is removed by the caller.
        /// </summary>
        private IEnumerable<ICoreObject> TryGetContextObjects(ICoreObject coreObject, ICoreContext coreContext)
        {
            if (IsTarget(coreObject, coreContext))
            {
                return GetAllControllerTargetsWithUnits(new[] { coreObject });
            }

            if (IsProgramUnitsFolder(coreObject, coreContext))
            {
                return GetAllUnitsButTheBaseUnitFromTarget(coreObject.GetTarget());
            }

            return new[] { coreObject.GetBaseUnitData() };
        }

        private IEnumerable<ICoreObject> GetAllUnitsButTheBaseUnitFromTarget(ICoreObject target)
        {
            // A target without a unit manager contributes no units.
            var unitManager = target.GetUnitService<ISplSwUnitManager>();
            if (unitManager == null)
            {
                return Enumerable.Empty<ICoreObject>();
            }

            // Units are sorted by name, and ToList materialises the result so repeated enumeration
            // does not query the unit manager again.
            var allUnits = unitManager.GetUnits(true)
                .OrderBy(x => x.Name);

            return allUnits
                .Select(unit => unit.CoreObject)
                .ToList();
        }

        /// <summary>
        /// Only objects whose type info is exactly the S7ControllerTargetData type from the meta
        /// model match.
        /// </summary>
        private bool IsTarget(ICoreObject coreObject, ICoreContext coreContext)
        {
            var s7ControllerTargetDataType = coreContext.Meta.GetObjectType(S7ControllerTargetData.TypeId);
            return coreObject.GetObjectType() == s7ControllerTargetDataType;
        }

        private bool IsDevice(ICoreObject coreObject, ICoreContext coreContext)
        {
            var deviceType = coreContext.Meta.GetObjectType(DeviceData.TypeId);
            return coreObject.GetObjectType() == deviceType;
        }

        /// <summary>
        /// Checks the starting node and then each parent returned by the browser, and returns the
        /// first ICoreObject service that satisfies condition, or null after the root. The browser
        /// must not be null.
        /// </summary>
        private ICoreObject GetObjectFromBrowsable(IBrowsable browsable, ICoreContext coreContext,
            IGenericBrowser browser, Func<ICoreObject, ICoreContext, bool> condition)
        {
            IBrowsable browsableIterator = browsable;
            do
            {
                var serviceProvider = browsableIterator as IServiceProvider;
                if (serviceProvider != null)
                {
                    var target = serviceProvider.GetService(typeof(ICoreObject)) as ICoreObject;
                    if (target != null && condition(target, coreContext))
                    {
                        return target;
                    }
                }

                browsableIterator = browser.GetParent(browsableIterator);
            } while (browsableIterator != null);

            return null;
        }

        /// <summary>
        /// A folder counts when its core attribute Subtype is non-empty and is contained in the
        /// text "ProgramUnitsFolder".
        /// </summary>
        private bool IsProgramUnitsFolder(ICoreObject coreObject, ICoreContext coreContext)
        {
            return coreObject.GetObjectType() == coreContext.Meta.GetObjectType(FolderData.TypeId) &&
                   IsFolderOfThatType(coreObject, "ProgramUnitsFolder");
        }

        /// <summary>
        /// Retrieves all offline controller targets sorted naturally by name.
        /// </summary>
        /// <param name="coreContext">core context</param>
        /// <returns>found targets / order by name</returns>

        internal IList<ICoreObject> GetAllControllerTargets(ICoreContext coreContext)
        {
            IObjectTypeInfo s7ControllerTargetDataType = coreContext.Meta.GetObjectType(S7ControllerTargetData.TypeId);

            IAttributeSetInfo coreAttributesSetInfo =
                s7ControllerTargetDataType.MetaInfo.GetAttributeSet(typeof(ICoreAttributes).FullName);
            TypeIterator s7ControllerTargetIterator = new TypeIterator(s7ControllerTargetDataType, false, false);
            ObjectReferenceExpression coreAttributeExpression = new ObjectReferenceExpression(
                s7ControllerTargetIterator,
                coreAttributesSetInfo);

            IAttributeSetInfo coreTargetAttributesSetInfo =
                s7ControllerTargetDataType.AttributeSets[typeof(ICoreAttributes).FullName];
            // Sorts ascending on the Name core attribute; the NATURALSORT option below is added
            // only when the query is a QueryExpression.
            IAttributeInfo nameAttributeInfo = coreTargetAttributesSetInfo.Attributes["Name"];
            SortCondition nameSortCondition = new SortCondition();
            nameSortCondition.AddCriteria(
                new AttributeReferenceExpression(nameAttributeInfo, s7ControllerTargetIterator),
                SortDirection.Ascending);

            IQueryExpression allTargetsQueryExpression =
                coreContext.CreateObjectQuery(coreAttributeExpression, s7ControllerTargetIterator, null,
                    nameSortCondition);
            QueryExpression allTargetsQueryExpressionInternal = allTargetsQueryExpression as QueryExpression;

            // Sort result naturally to have NA1, NA2, NA10 and not NA1, NA10, NA2
            allTargetsQueryExpressionInternal?.AddOption("NATURALSORT");

            ICoreObjectCollection coreObjectCollection =
                coreContext.GetCoreObjectCollection(allTargetsQueryExpression, CollectionFlag.None, true);
            return coreObjectCollection.OfType<ICoreObject>().ToList();
        }

        #endregion internal methods

        #region private methods

        /// <summary>
        /// Hide the search and open dialog for non-supported types
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        private bool IsSupportedTargetType(ICoreObject target)
        {
            if (target == null)
            {
                return false;
            }

            // Matches the type full name exactly and case-sensitively against
            // s_SupportedTargetTypeNames.
            return s_SupportedTargetTypeNames.Contains(target.GetObjectType().FullName);
        }

        private string GetViewIdFromArguments(NameObjectCollection arguments)
        {
            // Null arguments or a non-string value give null.
            return arguments?[c_ViewIdArgumentKey] as String;
        }

        // view id patterns where the search should work
        private bool IsSupportedViewId(string viewId)
        {
            // Example: "Siemens.Welrator.PlcLanguages.GraphEditor.Main" matches the GraphEditor
            // pattern, while a null view ID matches nothing.
            return s_SupportedViewIds.Any(pattern => Like(viewId, pattern));
        }

        /// <summary>
        /// viewId must be non-null; UpdateCommandUI only calls this after IsSupportedViewId
        /// accepted it. True when the view ID ends with the compare suffix and any context object
        /// is an online controller target, with the type name compared ignoring case.
        /// </summary>
        private bool IsOnlineViewFromOfflineOnlineCompare(string viewId, IList<ICoreObject> contextObjects)
        {
            if (contextObjects == null)
            {
                throw new ArgumentNullException("contextObjects");
            }

            // There is no other way to check it
            if (viewId.EndsWith(s_CompareSuffix))
            {
                foreach (var contextObject in contextObjects)
                {
                    if (string.Equals(s_S7ControllerOnlineTargetData, contextObject.GetObjectType().FullName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        // no like support in C#
        private bool Like(string value, string pattern)
        {
            if (String.IsNullOrEmpty(value) || String.IsNullOrEmpty(pattern))
            {
                return false;
            }

            // VB6 like
            if (pattern.EndsWith("*"))
            {
                return value.StartsWith(pattern.TrimEnd('*'), StringComparison.InvariantCultureIgnoreCase);
            }

            return String.Equals(pattern, value, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        ///  Get all the units from each controller target.
        /// </summary>
        /// <param name="targets">The controller targets.</param>
        /// <returns></returns>
        private IList<ICoreObject> GetAllControllerTargetsWithUnits(IList<ICoreObject> targets)
        {
            // Example: targets [A, B] give [units of A..., A, units of B..., B]; duplicates are
            // not removed here.
            IList<ICoreObject> unitsFromTargets = new List<ICoreObject>();
            foreach (var target in targets)
            {
                var units = this.GetAllUnitsButTheBaseUnitFromTarget(target);
                unitsFromTargets.AddRange(units);
                unitsFromTargets.Add(target);
            }

            return unitsFromTargets;
        }

        private bool IsFolderOfThatType(ICoreObject coreObject, string type)
        {
            // A null object, or one without core attributes, is not a folder of the given type.
            var attributes = coreObject?.GetAttributeSet(
                typeof(ICoreAttributes)) as ICoreAttributes;
            return !String.IsNullOrEmpty(attributes?.Subtype) &&
                type.Contains(attributes.Subtype);
        }

        #endregion private methods

        /// <summary>
        /// Holds one session object that the dialog reads and writes back; the session reason is
        /// ignored in both directions.
        /// </summary>
        private class SearchAndOpenSessionState : IViewSessionState
        {
            private object m_SessionObject;

            public SearchAndOpenSessionState()
            {
                var session = new AutoCompletionSessionInfo();
                // Initial popup width used by the first dialog; later dialogs get whatever session
                // was last restored.
                session.AutoCompletionInfo.Width = 450;

                m_SessionObject = session;
            }

            public object GetSession(SessionReason sessionReason)
            {
                return m_SessionObject;
            }

            public void RestoreSession(object session, SessionReason sessionReason)
            {
                m_SessionObject = session;
            }
        }
    }

    #endregion SearchAndOpenCommand
}
