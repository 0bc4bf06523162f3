using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing.Properties;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Scrolling capabilities additionally provided by an ILanguageControlContainer for an ILanguageControl.
    /// </summary>
    public interface ILanguageControlContainer
    {
        /// <summary>
        /// Scrolls so that position becomes visible. This overload takes no anchor, so the
        /// implementation decides where the point ends up in the view.
        /// </summary>
        void ScrollToPoint(Point position);
        /// <summary>
        /// type is a flags value, so one horizontal and one vertical anchor can be combined. For
        /// example, Top | HCenter = 0x01 | 0x10 = 0x11.
        /// </summary>
        void ScrollToPoint(Point position, ScrollAnchorType type);
        /// <summary>
        /// The rectangle overloads mirror the point overloads. The first leaves anchoring to the
        /// implementation; the second takes an explicit anchor.
        /// </summary>
        void ScrollToRect(Rectangle rectangle);
        void ScrollToRect(Rectangle rectangle, ScrollAnchorType type);
        /// <summary>
        /// screenCoords states which coordinate space rectangle is given in. scrollIfVisible states
        /// whether a rectangle that is already visible still causes a scroll.
        /// </summary>
        void ScrollToRect(Rectangle rectangle, bool screenCoords, bool scrollIfVisible);
        /// <summary>
        /// Read-only, so scrolling goes through the ScrollTo methods and never through this
        /// property.
        /// </summary>
        Point TopScrollPosition { get; }

        /// <summary>
        /// Use this property to configure an ILanguageControlContainer in order to
        /// redirect the commands executed inside the control to a completely different 
        /// item instead.
        /// 
        /// The container will use the instance set here instead of 'self' when invoking
        /// commands.
        /// 
        /// If the RedirectCommands property is set to 'null' all commands will be directed
        /// to the container as usual.
        /// </summary>
        ICommandTarget RedirectCommands { get; set; }

        /// <summary>
        /// indicating if upload/download etc. is running at full capacity for watch values
        /// </summary>
        Boolean IsWatchJobWorkingAtFullCapacity { get; }
        /// <summary>
        /// Breakpoint texts and icons are looked up by string identifier. The identifiers are
        /// interpreted only by the implementation.
        /// </summary>
        MultiLanguageString GetBreakpointResourceString(string strid);
        Icon GetBreakpointResourceIcon(string iconid);
    }

    /// <summary>
    /// Error navigation for a language control. Each Goto method returns whether an error was
    /// actually reached, so callers should not assume the caret moved.
    /// </summary>
    public interface ILanguageControlError
    {
        Boolean HasError { get; }

        /// <summary>
        /// Read this together with HasError. The interface does not say what is returned when there
        /// is no error.
        /// </summary>
        IMessageCell FirstError { get; }

        Boolean GotoFirstError();
        Boolean GotoLastError();
        Boolean GotoNextError();
        Boolean GotoPrevError();

        /// <summary>
        /// EventHandler carries no error data, so handlers have to re-read HasError and FirstError.
        /// </summary>
        event EventHandler ErrorStateChanged;
    }

    /// <summary>
    /// ILanguageControlMultiTargetContextSupport - this interface is supported from ILanguageControl implementations that are able to display blocks in a multiple
    /// TargetContexts (e.g.Symbol Editor)
    /// </summary>
    public interface ILanguageControlMultiTargetContextSupport
    {
        /// <summary>
        /// Takes an IEnumerable, which may be lazy. An implementation that enumerates it more than
        /// once re-runs a lazy sequence each time.
        /// </summary>
        void SetTargetContextEnumerable(IEnumerable<string> targetContexts);
    }

    /// <summary>
    /// Interface controleable layoutable objects (e.g. Network etc.)
    /// </summary>
    public interface ILayoutable
    {
        int Index { get; }

        /// <summary>
        /// Top and Left are the components of Location. Width and Height are the components of
        /// Size, and SetBounds writes all four values at once.
        /// </summary>
        int Top { get; set; }
        int Left { get; set; }

        /// <summary>
        /// Point and Size are structs, so a returned value is a copy. Change the position or size
        /// by assigning a whole new value.
        /// </summary>
        Point Location { get; set; }
        int Width { get; set; }
        int Height { get; set; }

        Size Size { get; set; }

        /// <summary>
        /// The content size is kept separately from the outer Width and Height. The two are not
        /// required to be equal.
        /// </summary>
        int ContentWidth { get; set; }
        int ContentHeight { get; set; }

        Size ContentSize { get; set; }

        /// <summary>
        /// Raised with ControlResizeEventArgs when ContentSize changes. This is distinct from
        /// changes to the outer Size.
        /// </summary>
        event EventHandler<ControlResizeEventArgs> ContentSizeChanged;

        /// <summary>
        /// Padding is a struct, so its fields cannot be changed through this property. Assign a
        /// whole new Padding instead.
        /// </summary>
        Padding Padding { get; set; }

        int Spacing { get; set; }

        /// <summary>
        /// Getter only: visibility is read here but not set through this interface.
        /// </summary>
        bool Visible { get; }

        ILayoutable ParentLayoutable { get; }

        /// <summary>
        /// Sets position and size in one call instead of four separate property writes.
        /// </summary>
        void SetBounds(int x, int y, int width, int height);
    }

    /// <summary>
    /// Interface for ILayoutable classes.
    /// </summary>
    public interface ILayouter
    {
        /// <summary>
        /// The method has to to a layout over all children (position and sizes).
        /// </summary>
        /// <param name="children">Child controls to layout.</param>
        /// <remarks>Children may be null or empty.</remarks>
        void DoLayout(ILayoutable parent, IList<ILayoutable> children);
    }


    /// <summary>
    /// Notifies about a location change of the object or one of its ancestors.
    /// </summary>
    public interface ILocationChangedDeepNotification
    {
        /// <summary>
        /// Called when this object or any of its ancestors moves. The args carry no position, so
        /// the new location has to be read from the object.
        /// </summary>
        void OnLocationChangedDeep(EventArgs args);
    }
    

    /// <summary>
    /// Edit notification contract. Modifying comes before an edit and can veto it by returning
    /// false; the Modified overloads report the edit afterwards.
    /// </summary>
    public interface IModificationTarget
    {
        /// <summary>
        /// Notifies the View about to edit a Block
        /// </summary>
        /// <param name="identification"></param>
        /// <returns>False, if the Modification should be canceled</returns>
        bool Modifying( IIdentification identification );

        /// <summary>
        /// Notifies the View about an edit done on a block
        /// </summary>
        /// <param name="identification"></param>
        void Modified( IIdentification identification );

        /// <summary>
        /// Same as Modified(identification), and also passes whether the block was empty before the
        /// edit.
        /// </summary>
        void Modified( IIdentification identification, bool wasEmpty );

        /// <summary>
        /// Also passes a TimestampRelevance for the change.
        /// </summary>
        void Modified( IIdentification identification, bool wasEmpty, TimestampRelevance timestampRelevance );
    }

    /// <summary>
    /// Interface for clients who want to modify operand debug values.
    /// </summary>
    public interface IModifyOperand
    {
        /// <summary>
        /// Determine whether a debug value of an operand can be modified.
        /// </summary>
        /// <param name="operand">Target operand</param>
        /// <returns>Type of modification to be supported</returns>
        DebugModifyType CanModify( Lang.IdentManager.DOLExternal.Ident.IOperand operand );

        /// <summary>
        /// Modify a debug value to 1.
        /// </summary>
        /// <param name="operand">Target operand</param>
        /// <param name="handler">To be called if the modification succeeds</param>
        /// <returns>true if the modification succeeds</returns>
        bool ModifyToOne(Lang.IdentManager.DOLExternal.Ident.IOperand operand, System.EventHandler<ModifyDebugValueArgs> handler);

        /// <summary>
        /// Modify a debug value to 0.
        /// </summary>
        /// <param name="operand">Target operand</param>
        /// <param name="handler">To be called if the modification succeeds</param>
        /// <returns>true if the modification succeeds</returns>
        bool ModifyToZero(Lang.IdentManager.DOLExternal.Ident.IOperand operand, System.EventHandler<ModifyDebugValueArgs> handler);

        /// <summary>
        /// Modify a debug value to a user-defined value.
        /// </summary>
        /// <param name="operand">Target operand</param>
        /// <param name="handler">To be called if the modification succeeds</param>
        /// <returns>true if the modification succeeds</returns>
        bool ModifyToValue(Lang.IdentManager.DOLExternal.Ident.IOperand operand, System.EventHandler<ModifyDebugValueArgs> handler);
    }


    /// <summary>
    /// Loop monitoring switch. Check IsDisablingSupported before turning IsLoopMonitoringEnabled
    /// off; handlers of LoopMonitoringEnabledChanged re-read the property, since EventHandler
    /// carries no value.
    /// </summary>
    public interface IMonitorLoopService
    {
        /// <summary>
        /// Raised after the LoopMonitoringEnabled property has changed
        /// </summary>
        event System.EventHandler LoopMonitoringEnabledChanged;



        /// <summary>
        /// This propert indicates whether loop monitoring can be disabled and only loop variable
        /// values shown.
        /// </summary>
        bool IsDisablingSupported { get; }



        /// <summary>
        /// After enabling this property monitoring of loop variables is switched on in a most
        /// efficient way. This means for example the loop BRIVOBEX monitoring instruction is injected
        /// into the PLC.
        /// 
        /// Disabling this property will switch off monitoring of all loops, if nested loops are
        /// still monitored that are located inside a loop containing 'break'.
        /// If no break is present then only outer loops are monitored.
        /// </summary>
        bool IsLoopMonitoringEnabled { get; set; }



        /// <summary>
        /// If this property is set to true the environment must show a message box indicating
        /// that by monitoring loop variables information about the execution of the whole loop
        /// gets lost.
        /// </summary>
        bool ShouldFeedbackMessageShown { get; set; }
    }


    public interface INamespaceProvider
    {
        string GetNamespace();
    }


    /// <summary>
    /// Interface for accessing specific ident of a network action (jump
    /// destination, label, lib element).
    /// </summary>
    public interface INetworkAction
    {
        /// <summary>
        /// Attached ident of a network action.
        /// </summary>
        Lang.IdentManager.DOLExternal.Ident.IIdent Ident { get; }
    }


    /// <summary>
    /// Interface to be implemented by providers of network actions
    /// (jump destination, label, lib element) which are referred
    /// to by network action receivers (jump, call instruction).
    /// </summary>
    public interface INetworkActionProvider
    {
        /// <summary>
        /// Access the provided network action.
        /// </summary>
        INetworkAction GetNetworkAction();

        /// <summary>
        /// Event to be fired by an implementing provider when the
        /// network action was changed.
        /// </summary>
        event EventHandler NetworkActionChanged;
    }

    /// <summary>
    /// Interface to be implemented by code elements referring to
    /// providers of network actions (jump destination, label, lib element).
    /// Currently we have jump and call instructions.
    /// </summary>
    public interface INetworkActionReceiver
    {
        /// <summary>
        /// Access the network action provider. A network action
        /// provider is the resource which provides the target
        /// for this receiver. A jump definition for a jump instruction
        /// or a function for a call instruction.
        /// </summary>
        INetworkActionProvider Provider { get; set; }
    }

    public interface INetworkNumberProvider
    {
        int GetNumber();
    }

    /// <summary>
    /// Template values are read and written per refId and uId pair.
    /// </summary>
    public interface INetworkTemplateValueHandler
    {
        IList<Lang.IdentManager.DOLExternal.Ident.TemplateValue> GetTemplateValues(Int32 refId, Int32 uId);
        /// <summary>
        /// Optional parameter defaults in an interface are compiled into each call site. Calls
        /// through this interface get sortTemplateValueList = true and forceWrite = false, while
        /// calls through an implementing class type use that class's own defaults.
        /// </summary>
        void SetTemplateValues(Int32 refId, Int32 uId, IList<Lang.IdentManager.DOLExternal.Ident.TemplateValue> templateValues, String typeOfCompiler, Boolean sortTemplateValueList = true, Boolean forceWrite = false);
    }


    /// <summary>
    /// Members have implicit values 0, 1 and 2. Inserting or reordering members changes those
    /// numbers for any code that stores or compares them.
    /// </summary>
    public enum OperandRepresentationValues
    {
        SymbolicWithAbsolute,
        Symbolic,
        Absolute,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        FullQualified = 3,
        Symbol = 4,
    }



    /// <summary>
    /// Defines the supported types of selection points for the symbol editor.
    /// </summary>
    public enum SelectionDescriptorType
    {

        /// <summary>
        /// Undefined selection type.
        /// </summary>
        Unknown,

        /// <summary>
        /// Defines a STX selection point.
        /// </summary>
        STX,

        /// <summary>
        /// Defines a FLG selection point.
        /// </summary>
        FLG,

        /// <summary>
        /// Defines a TextBox selection point.
        /// </summary>
        TextBox,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Item = 4,
        NullDummy = 5,
    };


    /// <summary>
    /// Defines the available icon positions of the symbol editor text area.
    /// </summary>
    public enum ShowTagCommentsValues
    {

        /// <summary>
        /// Hide the icon display.
        /// </summary>
        Hide,


        /// <summary>
        /// Show the icon display after each line with a tag variable.
        /// </summary>
        Show,


        /// <summary>
        /// Show the icon display after each line with a tag variable as well as node for each
        /// section.
        /// </summary>
        ShowHierarchy,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Hierarchical = 3,
        NoComment = 4,
        None = 5,
        NotHierarchical = 6,
        WithBlockAttribute = 7,
        enTcmNo = 8,
        never = 9,
    }


    /// <summary>
    /// Defines the locations for tag variable comments.
    /// </summary>
    public enum TagCommentsLocationValues
    {

        /// <summary>
        /// Display the tag comment below the network.
        /// </summary>
        DisplayBelowNetwork,


        /// <summary>
        /// Display the tag comment directly at the tag variable location.
        /// </summary>
        DisplayAtAddress,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Position = 2,
    }


    /// <summary>
    /// Notifies about a changed display setting.
    /// </summary>
    public delegate void SettingChanged(object sender, DisplaySettingChangedEventArgs argument);


    public interface INewSymbolDialogSupport
    {
        /// <summary>
        /// The CanShow methods take the same identifiers as ShowDefine and ShowEdit but no
        /// placement. The Show methods return a Boolean result.
        /// </summary>
        Boolean CanShowDefine(RefIDsAndTypes refIDsAndTypes);
        Boolean CanShowEdit(RefIDsAndTypes refIDsAndTypes, Boolean isRename);
        /// <summary>
        /// rect and showBelow position the dialog relative to the given rectangle.
        /// </summary>
        Boolean ShowDefine(RefIDsAndTypes refIDsAndTypes, Rectangle rect, Boolean showBelow);
        Boolean ShowEdit(RefIDsAndTypes refIDsAndTypes, Boolean isRename, Rectangle rect, Boolean showBelow);
        IFeedback GetFeedbackForNoOperands();

        /// <summary>
        /// (feature 4709186) calling this method allows the occurrence to do provisioning for calling onto enhancement/appendix sources
        /// prior to ShowDefine/ShowEdit
        /// </summary>
        /// <param name="refIDsAndTypes"></param>
        void PreFilterDefine(RefIDsAndTypes refIDsAndTypes);
    }

    public interface IOnlineValueTooltipExtender
    {
        /// <summary>
        /// Strings are immutable, so the extended tooltip is only available through the return
        /// value. tooltipText itself is never changed.
        /// </summary>
        String ExtendWithOnlineValue(String tooltipText, Int32 uId, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand operand);
    }


    /// <summary>
    /// Interface which allows to parse some operands. Useful after compress/expand/toggle/negate operations.
    /// </summary>
    public interface IOperandSupport
    {
        /// <summary>
        /// C# requires both out values to be assigned before a normal return, so ident and
        /// errColumns are set even when Parse returns false. xrefLoc is nullable and may be omitted
        /// as null.
        /// </summary>
        Boolean Parse(Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager, String name, out Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, out Int32[] errColumns, Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation? xrefLoc);
    }


    public interface IOptimizedUseLanguageServices : IUseLanguageServices
    {
        /// <summary>
        /// Counterpart of IUseLanguageServices.ServicesInitialized, declared on the derived
        /// interface.
        /// </summary>
        void ReuseServicesInitialized();
    }


    /// <summary>
    /// Provides a navigation to a location outside of the current component.
    /// </summary>
    public interface IOuterLocationNavigator : IComparable
    {
        /// <summary>
        /// Both descriptions are MultiLanguageString. Handlers of Changed should re-read them.
        /// </summary>
        MultiLanguageString Description { get; }
        MultiLanguageString LongDescription { get; }

        /// <summary>
        /// Performs the navigation to the location outside the current component.
        /// </summary>
        void Activate();

        /// <summary>
        /// EventHandler carries no data, so after Changed the navigator has to be queried again.
        /// </summary>
        event EventHandler Changed;
    }


    public interface IOuterLocationNavigatorFactory
    {
        /// <summary>
        /// One navigator is requested per component identification.
        /// </summary>
        IOuterLocationNavigator GetOuterLocationNavigator(IIdentification component);
    }


    /// <summary>
    /// Provides a contract of a PinTypeCollection that can be used within a parameter list of a LCSInstructionParameters
    /// </summary>
    public interface IPinTypeCollection : IEnumerable<Lang.Types.DOLExternal.TypeSystem.ISplSwType>
    {
        /// <summary>
        /// The count of SplSwTypes in this collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Adds a range of Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType parameters to the collection.
        ///
        /// For values which are less than Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.AnyInt
        /// (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ConvertTypeClassSplSwType(...) returns null) or null are ignored.
        /// </summary>
        /// <param name="types">A range of formal parameters that shall be included in this collection.</param>
        /// <remarks>If no formal parameters are specified the range remains unchanged.</remarks>
        void AddTypes(params Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[] types);
        /// <summary>
        /// Adds a range of Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass parameters to the collection.
        ///
        /// For values which are less than Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.AnyInt
        /// are ignored.
        /// </summary>
        /// <param name="types">A range of formal parameters that shall be included in this collection.</param>
        /// <remarks>If no formal parameters are specified the range remains unchanged.</remarks>
        void AddTypes(params Lang.Types.DOLExternal.TypeSystem.TypeClass[] types);

        /// <summary>
        /// Adds a range of Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType parameters to the collection.
        ///
        /// For values which are less than Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.AnyInt
        /// (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ConvertTypeClassSplSwType(...) returns null) or null are ignored.
        /// </summary>
        /// <param name="types">A range of formal parameters that shall be included in this collection.</param>
        /// <remarks>If no formal parameters are specified the range remains unchanged.</remarks>
        void AddTypes(IEnumerable<Lang.Types.DOLExternal.TypeSystem.ISplSwType> types);
        /// <summary>
        /// Adds a range of Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass parameters to the collection.
        ///
        /// For values which are less than Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.AnyInt
        /// are ignored.
        /// </summary>
        /// <param name="types">A range of formal parameters that shall be included in this collection.</param>
        /// <remarks>If no formal parameters are specified the range remains unchanged.</remarks>
        void AddTypes(IEnumerable<Lang.Types.DOLExternal.TypeSystem.TypeClass> types);

        /// <summary>
        /// Clears all entries.
        /// Removes all items from the ICollection<T>.
        /// </summary>
        void Clear();

        /// <summary>
        /// Determines whether the underlying collection (IList<SplSwType>) contains a specific value.
        /// </summary>
        /// <param name="type">The object to locate in the IList<SplSwType>. The value can be null</param>
        /// <returns>
        /// true if value is found in the IList<SplSwType>; otherwise, false.
        /// </returns>
        /// <remarks>
        /// Don't change the default equality comparer
        /// All other versions of Contains call this one
        /// This one call IList<SplSwType>.Contains(value) 
        /// </remarks>
        bool Contains(Lang.Types.DOLExternal.TypeSystem.ISplSwType type);
        /// <summary>
        /// Determines whether an element is in the IList<SplSwType>.
        /// </summary>
        /// <param name="type">The object to locate in the IList<SplSwType>.</param>
        /// <param name="comparer">The equality comparer to use in the search.</param>
        /// <returns>
        /// true if value is found in the IList<SplSwType>; otherwise, false.
        /// </returns>
        /// <remarks>
        /// If parameter comparer is null this implementation use a custom comparer that only compare if the references are the same.
        /// </remarks>
        bool Contains(Lang.Types.DOLExternal.TypeSystem.ISplSwType type, IEqualityComparer<String> comparer);
        /// <summary>
        /// Determines whether an element is in the IList<SplSwType>.
        /// </summary>
        /// <param name="type">The object to locate in the IList<SplSwType>.</param>
        /// <returns>
        /// true if value is found in the IList<SplSwType>; otherwise, false.
        /// </returns>
        bool Contains(Lang.Types.DOLExternal.TypeSystem.TypeClass type);
    }


    public interface IPrepareGraphics
    {
        void PrepareGraphics( Graphics grfx );
    }


    public interface IRequestPaletteExpand
    {
        /// <summary>
        /// Plain EventHandler: the request carries no size or target.
        /// </summary>
        event EventHandler RequestPaletteExpand;
    }


    public interface IResizeManageable
    {
        /// <summary>
        /// RequestResize carries no size, so handlers read WantedSize when it fires.
        /// </summary>
        Size WantedSize { get; }
        event EventHandler RequestResize;
    }


    public interface IScalable
    {
        bool DenyScaleManager { get; set; }
        /// <summary>
        /// The overload with an IScaleManager passes the manager that requests the change.
        /// DenyScaleManager controls whether the scalable accepts manager-driven scaling.
        /// </summary>
        void SetScaling(int scaling);
        void SetScaling(int scaling, IScaleManager scaleManager);
        int GetScaling();
    }


    public interface IScaleManager
    {
        int GetScaling();
        /// <summary>
        /// SetScaling and the step methods all return an int. Use that value rather than assuming
        /// the requested scaling was applied.
        /// </summary>
        int SetScaling(int scaling);
        int GetScalingStep();
        int IncreaseScaling();
        int DecreaseScaling();
        int ResetScaling();
        /// <summary>
        /// Each Attach should be matched by a Detach for the same scalable.
        /// </summary>
        void Attach(IScalable scalable);
        void Detach(IScalable scalable);
    }


    public interface IScrollHandler
    {
        /// <summary>
        /// Takes the same ScrollToRequestArgs that IScrollNavigation.ScrollToRequest raises, so a
        /// handler can forward the event argument as-is.
        /// </summary>
        void InvokeScrollTo(ScrollToRequestArgs args);
    }


    public interface IScrollNavigation
    {
        event EventHandler<ScrollToRequestArgs> ScrollToRequest;
        /// <summary>
        /// Moves the caret to newPosition, separately from any scroll request.
        /// </summary>
        void PositCaret(Point newPosition);
    }


    public interface ISearchAndOpenSupport
    {
        Automation.ObjectFrame.ICoreObject ControllerTarget { get; }
    }


    public enum SplitterMove
    {
        MinToNormalPosition,
        MaxToNormalPosition,
        ForceMinToOpen,
        ForceMaxToOpen,
        ForceMinAndMaxToOpen,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Bottom = 5,
        Maximize = 6,
        Minimize = 7,
        ToBothEnds = 8,
        ToBottom = 9,
        ToInputSplitter = 10,
        ToTop = 11,
        ToTreeSplitter = 12,
    }


    public interface ISplitterMover
    {
        /// <summary>
        /// Two overloads: one addresses the splitter through a view frame, the other takes the
        /// splitter directly.
        /// </summary>
        void MoveToPosition(Automation.FrameApplication.IViewFrame viewFrame, SplitterMove moveType);
        bool IsSplitterAtMaximumPosition(Automation.FrameApplication.IViewFrame viewFrame);

        void MoveToPosition(Automation.UI.Controls.SplitterBase splitter, SplitterMove moveType);
    }


    public interface ITagInfo
    {
        Lang.IdentManager.DOLExternal.Ident.IIdent Ident { get; }
        String Name { get; }
        String Info { get; }
        String Comment { get; }
        /// <summary>
        /// HierarchicalComment is separate from Comment. Its adapters are exposed through
        /// HierarchicalCommentPropertyAdapters.
        /// </summary>
        String HierarchicalComment { get; }
        IEnumerable<Automation.Basics.DataBinding.IPropertyAdapter> HierarchicalCommentPropertyAdapters { get; }
    }


    public interface ITagInfoFactory
    {
        ITagInfo CreateFromIdent(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident);
    }


    public interface ITemplateParameterHelper
    {
        /// <summary>
        /// Try pattern: a false return reports that the instance type was not changed.
        /// </summary>
        bool TryChangeMultiOrParameterInstanceType(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction instruction, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess multiOrParameterInstance, string newTemplateParameter);
    }


    public enum InstanceModeType
    {
        /// <summary>
        /// Undef = 0 is default(InstanceModeType), so uninitialized fields and variables read as
        /// Undef.
        /// </summary>
        Undef = 0,
        Multi = 1,
        Single = 2,
        Parameter = 3,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        MultiInstance = 4,
        Multiple = 5,
        ParameterInstance = 6,
        SingleInstance = 7,
    }


    public interface IToolbarUpdater
    {
        void Update();
    }


    public enum TrackerMode
    {
        RectangleOnly,
        Exclude,
        Combine
    }


    public enum TrackerAction
    {
        /// <summary>
        /// Stages of one tracker interaction passed to SetSelectionRectangle. Final and Abort are
        /// the two closing stages.
        /// </summary>
        Start,
        Intermediate,
        Final,
        Abort
    }


    /// <summary>
    /// Provides a selection action that should be displayed by using an tracker object.
    /// Selection is triggered by a the SelectionTool of the LCDesignLayouter and CheckResizingSelection
    /// of the LCLayouter.
    /// </summary>
    public interface ITrackerSelection
    {
        /// <summary>
        /// Caller is the LCDesignLayouter.
        /// Sets up a tracker rectangle to be visualized.
        /// </summary>
        /// <param name="rectangle">The client coordinates of the rectangle, which represents the offset of
        /// the tracker rectangle to the client bounds of the control visualizing the tracker rectangle.</param>
        /// <param name="mode">Rectangle behavior. trackerRect.SetRubberBandRectangle(...)</param>
        /// <param name="action">Type of tacker action.</param>
        void SetSelectionRectangle( Rectangle rectangle, TrackerMode mode, TrackerAction action);
    }


    public enum ScrollType
    {
        Position,
        Rectangle,
        PageUp,
        PageDown,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Document = 4,
        Regions = 5,
        Selected = 6,
    }

    /// <summary>
    /// No member has the value 0, so default(ScrollAnchorType) has no name, and HasFlag(0) returns
    /// true for every value. Combinations are not restricted: Top | Bottom = 0x03 is as valid to
    /// the type as Top | Left = 0x05 or HCenter | VCenter = 0x30.
    /// </summary>
    [Flags]
    public enum ScrollAnchorType
    {
        Top = 0x01,
        Bottom = 0x02,
        Left = 0x04,
        Right = 0x08,

        HCenter = 0x10,
        VCenter = 0x20,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Center = 33,
        TopLeft = 34,
    }


    public enum UIControlScrollOrientation
    {
        HorizontalScroll,
        VerticalScroll
    }


    /// <summary>
    /// This delegate shares its name with System.Windows.Forms.ScrollEventHandler. Inside this
    /// namespace the local type wins over the using directive, but files that import both
    /// namespaces get an ambiguity and must qualify the name.
    /// </summary>
    public delegate void ScrollEventHandler(object sender, UIControlScrollEventArgs e);


    /// <summary>
    /// provides the screen bounds of the view clipping the given control
    /// </summary>
    public delegate Rectangle ReceiveClipViewScreenBoundsDelegate(IUIControl uiControl);


    /// <summary>
    /// This interfaces provides a common interface for controls, which are located in
    /// UI host in BlockFrame. UI host can be PLPaltetteElement.elementHostPretty and 
    /// PLDetails.elementHostCalledFrom.
    /// 
    /// It borrows some members known from System.Windows.Forms.Control concerning the control
    /// (like Name, Bounds, Height, Width) and some events (like GotFocus, LostFocus) but of
    /// course it doesn't have to be derived from System.Windows.Forms.Control.
    /// 
    /// A set of properties / methods make it possible to enter / leave the element host 
    /// containing the control e.g. to jump to a name textbox contained inside a palette element.
    /// 
    /// Members:
    ///   System.Windows.Forms.Control.Name
    /// 
    ///   System.Windows.Forms.Control.ContainsFocus
    ///   System.Windows.Forms.Control.GotFocus
    ///   System.Windows.Forms.Control.LostFocus
    /// 
    ///   System.Windows.Forms.Control.CreateGraphics()
    ///   
    ///   System.Windows.Forms.Control.Bounds
    ///   System.Windows.Forms.Control.Size
    ///   System.Windows.Forms.Control.Location
    ///   System.Windows.Forms.Control.Height
    ///   System.Windows.Forms.Control.Width
    ///   System.Windows.Forms.Control.BackColor
    ///   
    ///   System.Windows.Forms.Control.ClientSize
    ///   System.Windows.Forms.Control.Bottom
    ///   System.Windows.Forms.Control.Top
    /// 
    /// 
    ///   System.Windows.Forms.Control.PointToScreen()
    ///   System.Windows.Forms.Control.PointToClient()
    /// 
    /// 
    ///   System.Windows.Forms.Control.Visible
    ///   System.Windows.Forms.Control.Disposing
    ///   System.Windows.Forms.Control.IsDisposed
    /// </summary>
    public interface IUIControl :
        System.ComponentModel.IComponent,
        IDisposable
    {
        /// <summary>
        /// Settable delegate that is not required to be set. Check it for null before invoking, or
        /// the call throws NullReferenceException.
        /// </summary>
        ReceiveClipViewScreenBoundsDelegate ReceiveClipViewScreenBounds { get; set; }

        /// <summary>
        /// for transforming local coordinates to screen coordinates we have to know
        /// how to access the enclosing user control
        /// </summary>
        Func<Point, Point> PointToScreenCalculator { get; set; }

        /// <summary>
        /// indicates the control's name
        /// </summary>
        String Name { get; set; }

        /// <summary>
        /// the control's parent which is an IUIControl as well
        /// </summary>
        IUIControl ParentUIControl
        {
            get;
        }

        /// <summary>
        /// direct access to control object - required for Activation/EditorService
        /// </summary>
        Object Instance
        {
            get;
        }

        /// <summary>
        /// try to focus the control itself or one of her children - returns true
        /// if the focus operation was succesful
        /// </summary>
        /// <returns></returns>
        Boolean Focus();

        /// <summary>
        /// select - required for Activation/EditorService
        /// </summary>
        void Select();

        /// <summary>
        /// notifies about an object got the focus
        /// </summary>
        event EventHandler GotFocus;
        /// <summary>
        /// notifies about an object lost the focus
        /// </summary>
        event EventHandler LostFocus;

        /// <summary>
        /// notifies about a control drag-and-dropped over
        /// </summary>
        event System.Windows.Forms.DragEventHandler DragOver;

        /// <summary>
        /// notifies about a control which is about to validate its content
        /// </summary>
        event System.ComponentModel.CancelEventHandler Validating;

        /// <summary>
        /// notifies about a keyboard key is being pressed
        /// </summary>
        event System.Windows.Forms.KeyEventHandler KeyDown;



        /// <summary>
        /// Marks the control for repainting. The painting itself happens later, not during this
        /// call.
        /// </summary>
        void Invalidate();

        void RemoveUIControl( IUIControl control );

        void AddUIControl( IUIControl control );

        /// <summary>
        /// Returned as IList. Change children through AddUIControl and RemoveUIControl, since
        /// writes to this list are not defined to update the control.
        /// </summary>
        IList<IUIControl> ChildControls { get; }

        /// <summary>
        /// returns a child control's index, always between [0..ChildControls.Count-1]
        /// </summary>
        /// <param name="child"></param>
        /// <returns>
        /// the zero-based index of the child, that is between 0 and ChildControls.Count-1
        /// </returns>
        int GetChildIndex( IUIControl child );

        /// <summary>
        /// ContainsFocus covers this control and its descendants.
        /// </summary>
        Boolean ContainsFocus { get; }

        /// <summary>
        /// provides graphics for measuring on the desired surface
        /// </summary>
        /// <returns></returns>
        Graphics CreateGraphics();

        /// <summary>
        /// indicates the control's bounds
        /// </summary>
        Rectangle Bounds { get; set; }
        /// <summary>
        /// indicates the control's size
        /// </summary>
        Size Size { get; set; }
        /// <summary>
        /// indicates the control's location
        /// </summary>
        Point Location { get; set; }
        /// <summary>
        /// indicates the control's height
        /// </summary>
        int Height { get; set; }
        /// <summary>
        /// indicates the control's width
        /// </summary>
        int Width { get; set; }
        /// <summary>
        /// indicates some general background color of the control
        /// </summary>
        Color BackColor { get; set; }
        /// <summary>
        /// indicates the client size for concerned controls
        /// </summary>
        Size ClientSize { get; }


        /// <summary>
        /// indicates the control's top
        /// </summary>
        int Top { get; set; }
        /// <summary>
        /// indicates the control's bottom
        /// </summary>
        int Bottom { get; }


        /// <summary>
        /// shows or sets whether the control is visible or not
        /// </summary>
        bool Visible { set; get; }

        /// <summary>
        /// return true if the control is in a disposing or disposed state
        /// </summary>
        Boolean IsDisposed { get; }

        /// <summary>
        /// translates the given point from local to desktop coordinates
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        Point PointToScreen( Point point );


        /// <summary>
        /// translates the given point from desktop to local coordinates
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        Point PointToClient( Point point );

        /// <summary>
        /// Pair every SuspendLayout with a ResumeLayout, in a finally block, so an exception does
        /// not leave layout suspended.
        /// </summary>
        void SuspendLayout();
        void ResumeLayout();

        /// <summary>
        /// indicates the user interface has the logical focus (the control itself or one of her children)
        /// </summary>
        Boolean Focused { get; }

        /// <summary>
        /// get the active child of the control (the one with logical vs. physical focus (per TabStop/TabIndex))
        /// </summary>
        IUIControl ActiveUIControl { get; }

        void CorrectDrawToBitmap(Bitmap bmp, Rectangle targetRectangle);

        /// <summary>
        /// shows or sets the tab index - relative to its siblings
        /// </summary>
        Int32 TabIndex { get; set; }

        /// <summary>
        /// shows or sets whether the user interface can be focused by tabbing
        /// </summary>
        bool TabStop { get; set; }

        /// <summary>
        /// Paints the following:
        /// - the border of the current element
        /// - the element per se
        /// - all the descendants
        /// onto the given graphics object - within the given <paramref name="targetBounds"/> indicating the original
        /// location of the element. Additionally this method paints some branch-decoration if
        /// the element is the active one of the user interface or one of its ancestors.
        /// </summary>
        /// <remarks>
        /// Please note - graphics properties like transformation are not preserved - so you can submit a transformed graphics object
        /// and afterwards reuse it without having to reset the transformation.
        /// </remarks>
        /// <param name="targetBounds"></param>
        /// <param name="g"></param>
        /// <param name="p"></param>
        /// <returns>
        /// Indicates whether the control is visible and has to be painted onto the bitmap. For certain controls indicating whether they
        /// require paint.
        /// </returns>
        Boolean PaintElementAndChildren( Rectangle targetBounds, Graphics g, PaintEventArgs p );

        /// <summary>
        /// returns the top left location coordinate of the current host element - this method is required for correct context menu calculation
        /// location e.g. pull up
        /// </summary>
        Point LocationToHostElement { get; }

        /// <summary>
        /// returns a transformed point ready for being used as a 'screen' point
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        Point CalculatePointToScreen( Point point );
    }


    /// <summary>
    /// provides a scrollable user interface 
    /// </summary>
    public interface IUIScrollableControl :
        IUIControl
    {
        /// <summary>
        /// used to dynamically determine the scroll position
        /// </summary>
        Point AutoScrollPosition { get; set; }
    }


    /// <summary>This interface defines an undo management for the watch list.</summary>
    public interface IUndoState
    {
        /// <summary>
        /// Is set while an undo is running 
        /// </summary>
        Boolean DuringUndo { get; }
    }


    /// <summary>
    /// As an IDisposable, the dialog should be disposed after ShowDialog returns. Initialize
    /// returns a Boolean that should be checked.
    /// </summary>
    public interface IUpdateCallDialog : ICommandTarget, IDisposable
    {
        Boolean Initialize( Int32 uId, ILanguageControl leftCodeControl, ILanguageControl rightCodeControl );

        System.Windows.Forms.DialogResult ShowDialog();
        /// <summary>
        /// The uIds for the left and right code controls are read and written separately.
        /// </summary>
        Int32 LeftControlUId { get; set; }
        Int32 RightControlUId { get; set; }
    }


    public interface IUpdateMessageCells
    {
        void ForceUpdate();
    }
    public interface IUpdateRefIdCallbackContainer
    {
        /// <summary>
        /// Callbacks are parameterless Actions. Anything they need has to be captured when they are
        /// created.
        /// </summary>
        void AddCallback( Action callback );
    }


    /// <summary>
    /// Services that have to be deinitialized before the online manager is released
    /// </summary>
    public interface IUseLanguageServices
    {
        Siemens.Welrator.PlcLanguages.PLInterface.ILanguageServiceProvider LanguageServiceProvider { get; set; }
        /// <summary>
        /// Call after LanguageServiceProvider has been set.
        /// </summary>
        void ServicesInitialized();
    }


    public interface IUserHelpConnector
    {
        /// <summary>
        /// Tries to show the help page associated with the browsable.
        /// </summary>
        /// <param name="browsable">The browsable whose help page shall be opened.</param>
        /// <returns><c>true</c> if a help page was found and could be opened, <c>false</c> otherwise.</returns>
        bool TryShowUserHelp(Automation.Basics.Browsing.IBrowsable browsable);
    }
}
