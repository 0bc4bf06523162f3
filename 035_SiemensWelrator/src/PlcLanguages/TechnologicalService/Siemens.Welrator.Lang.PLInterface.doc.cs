/*
 * Declares the contracts that technology-specific library elements and services implement so the
 * PLC language tooling can work with them, and holds no implementation. A factory builds one
 * syntax check per instruction ident. That check receives an ident manager and feedback context
 * through Init, and its Pre and Post methods take data arrays of the same type that its two Get
 * methods return. The other contracts cover editing call parameters by name on a property page,
 * creating objects from master copies, choosing related objects, Openness support queries,
 * parameter and unit providers, and command and editor id lookup.
 */
namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

    /// <summary>
    /// Syntax check for one library instruction, as returned by
    /// ILibElementSpecificSyntaxCheckFactory.CreateSyntaxCheck.
    /// </summary>
    [PublicUse]
    public interface ILibElementSpecificSyntaxCheck
    {
        void Init(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal identmanager, Siemens.Automation.CommonServices.IFeedbackContext feedbackcontext);
        ILibElementSpecificSyntaxCheckData[] GetParametersToBeChecked();
        ILibElementSpecificSyntaxCheckData[] GetParametersOfInterest();
        /// <summary>
        /// Both checks answer with a bool for the callee given by its reference id, and take the
        /// two parameter arrays as separate arguments.
        /// </summary>
        bool PreLangSyntaxCheck(int calleeRefID, ILibElementSpecificSyntaxCheckData[] paramsToBeChecked, ILibElementSpecificSyntaxCheckData[] paramsOfInterest);
        bool PostLangSyntaxCheck(int calleeRefID, ILibElementSpecificSyntaxCheckData[] paramsToBeChecked, ILibElementSpecificSyntaxCheckData[] paramsOfInterest);
    }

    [PublicUse]
    public interface ILibElementSpecificSyntaxCheckData
    {
        /// <summary>
        /// Only the formal parameter number is read-only, so a check can write the actual parameter
        /// ids, message cell and error state back onto the same data object.
        /// </summary>
        int FormalParamNum { get; }
        int ActualParamRefID { get; set; }
        int ActualParamUID { get; set; }
        Siemens.Automation.CommonServices.IMessageCell MessageCell { get; set; }
        Siemens.Automation.Basics.DataBinding.ErrorState ErrorState { get; set; }
    }

    [PublicUse]
    public interface ILibElementSpecificSyntaxCheckFactory
    {
        ILibElementSpecificSyntaxCheck CreateSyntaxCheck(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction instructionIdent);
    }

    [PublicUse]
    public interface IOpennessMasterCopyTarget
    {
        /// <summary>
        /// The relation name is passed as a plain string next to the master copy, and the created
        /// core object is returned.
        /// </summary>
        Siemens.Automation.ObjectFrame.ICoreObject CreateFromMasterCopy(Siemens.Automation.CommonServices.Library.IMasterCopy masterCopy, string relationName);
    }

    [PublicUse]
    public interface IPropertyPageSupport
    {
        event System.EventHandler IsCollapsedChanged;
        event System.EventHandler IsEnvironmentReadOnlyChanged;
        /// <summary>
        /// Raised through ParameterChangedHandler, which is declared below and carries
        /// ParameterChangedArgs instead of EventArgs.
        /// </summary>
        event ParameterChangedHandler ParameterChanged;
        event System.EventHandler Activating;
        /// <summary>
        /// Each of these state properties has a matching change event above,
        /// IsEnvironmentReadOnlyChanged and IsCollapsedChanged.
        /// </summary>
        bool IsEnvironmentReadOnly { get; }
        bool IsCollapsed { get; }
        Siemens.Automation.ObjectFrame.ICoreObject EnvironmentCallee { get; }
        Siemens.Automation.ObjectFrame.ICoreObject EnvironmentCaller { get; }
        Siemens.Automation.ObjectFrame.ICoreObject EnvironmentInstDB { get; }
        Siemens.Automation.ObjectFrame.ICoreObject EnvironmentTarget { get; }
        Siemens.Automation.Basics.IWorkingContext EnvironmentWorkingContext { get; }
        bool Activate();
        Siemens.Automation.CommonServices.IFeedbackContext GetFeedbackContext();
        /// <summary>
        /// From here to ValidateValue, every accessor except GetInstanceIdent is keyed by the
        /// parameter's name string.
        /// </summary>
        Siemens.Welrator.PlcLanguages.PLInterface.IIntellisenseSupport GetIntellisenseSupport(string parameterName);
        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent GetInstanceIdent();
        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent GetIdent(string parameterName);
        Siemens.Automation.CommonServices.IMessageCell GetMessageCell(string parameterName);
        bool GetHighlight(string parameterName);
        void SetHighlight(string parameterName, bool highlight);
        bool GetRequired(string parameterName);
        void SetRequired(string parameterName, bool required);
        object GetValue(string parameterName);
        /// <summary>
        /// The value is typed as object in both directions, so the implementation decides which
        /// types a parameter accepts.
        /// </summary>
        void SetValue(string parameterName, object value);
        void ValidateValue(string parameterName);
        void RefreshOpenCmdInfos();
    }

    /// <summary>
    /// Delegate type for IPropertyPageSupport.ParameterChanged.
    /// </summary>
    [PublicUse]
    public delegate void ParameterChangedHandler(object sender, ParameterChangedArgs args);

    [PublicUse]
    public interface IRelatedObjectSelection
    {
        Siemens.Automation.Basics.MultiLanguageString GetLabelText(Siemens.Welrator.PlcLanguages.BlockLogic.IFilterElement selectedItem);
        /// <summary>
        /// Gets the same selected filter element as GetLabelText, plus the parent folder for the
        /// related object.
        /// </summary>
        Siemens.Automation.Basics.DataBinding.IPropertyAdapter GetRelatedObjectPropertyAdapter(Siemens.Welrator.PlcLanguages.BlockLogic.IFilterElement selectedItem, Siemens.Automation.ObjectFrame.ICoreObject parentFolder);
        /// <summary>
        /// The related object is passed untyped as object, next to the newly created core object.
        /// </summary>
        void OnObjectCreated(Siemens.Automation.ObjectFrame.ICoreObject createdObject, object relatedObject);
    }

    [PublicUse]
    public interface ITechnologicalObjectOpennessSupport
    {
        /// <summary>
        /// Both queries take the same folder, name, type name and System.Version, and differ only
        /// in the operation they ask about.
        /// </summary>
        bool CreateIsSupported(Siemens.Automation.ObjectFrame.ICoreObject folderData, string name, string typename, System.Version version);
        bool MLImExportIsSupported(Siemens.Automation.ObjectFrame.ICoreObject folderData, string name, string typename, System.Version version);
    }

    [PublicUse]
    public interface ITechnologicalParameterProvider
    {
        System.Collections.Generic.IEnumerable<Siemens.Automation.Basics.DataBinding.IPropertyAdapter> Parameters { get; }
    }

    [PublicUse]
    public interface ITechnologicalService
    {
        string GetPortalViewCommandId(Siemens.Automation.ObjectFrame.ICoreObject coreObject);
        string GetServiceId(Siemens.Automation.ObjectFrame.ICoreObject coreObject);
        System.Collections.Generic.IDictionary<string, string> GetCommandIdEditorFrameIdPairs(Siemens.Automation.ObjectFrame.ICoreObject coreObject);
        /// <summary>
        /// These three lookups are keyed by a sub-type string, not by a core object like the three
        /// methods above.
        /// </summary>
        bool HasMultiInstanceSupport(string subType);
        bool AllowReplaceEditor(string subType, string editorFrameId);
        string GetCommandId(string subType, string category);
        System.Collections.Generic.IEnumerable<string> GetGlobalSearchSupportingSubTypes();
    }

    [PublicUse]
    public interface IUnitProvider
    {
        string GetUnit(Siemens.Automation.ObjectFrame.ICoreObject coreObject, string memberPath);
    }
}
