using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;



namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    /// <summary>
    /// The three instruction events share InstructionEventArgs. Updated is a plain EventHandler, so
    /// SelectedInstruction has to be read again after it.
    /// </summary>
    public interface IInstructionBrowser
    {
        event EventHandler<InstructionEventArgs> SelectedInstructionChanged;
        event EventHandler<InstructionEventArgs> InstructionDoubleClicked;
        event EventHandler<InstructionEventArgs> InstructionEnterKeyPressed;
        event EventHandler Updated;

        IFilterElement SelectedInstruction { get;  }
        /// <summary>
        /// A settable callback that decides which elements the browser shows.
        /// </summary>
        LCSDefines.FilterCallBack Filter { get; set; }

        void SetViewFrame(IViewFrame obViewFrame);
        void DoOperation();
        void UpdateBrowser();
        bool DescriptionVisible { get; set; }

        /// <summary>
        /// Both Configure overloads return a Boolean result. Configure(String) takes a settings
        /// string, and StoreLayout returns one.
        /// </summary>
        bool Configure();
        bool Configure(String settings);
        String StoreLayout();

        void SetAccessibilityName(String name);

        /// <summary>
        /// Settable, unlike the read-only ControllerTarget on IInstructionFilter.
        /// </summary>
        ICoreObject ControllerTarget { get; set; }

        /// <summary>
        /// Gets or sets whether to automatically expand all nodes after a new code element is set.
        /// </summary>
        bool AutoExpandAll { get; set; }

        /// <summary>
        /// in any case of setting instr browser with other elements (besides the first time instr browser is setting up)
        /// this member modifies the strategy of writing the xml config file
        /// by default instr browser caches write operations on the xml config file
        /// with StoreVersionChangeAtOnce (=true) the user interface immediatly writes changes into the xml config file
        /// </summary>
        Boolean StoreVersionChangeAtOnce { get; set; }
    }


    /// <summary>
    /// A filter for the instruction browser
    /// </summary>
    public interface IInstructionFilter
    {
        /// <summary>
        /// Applies the current filter to the given element
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        LCSFilterResults Filter(IFilterElement element);

        /// <summary>
        /// Gets a string via which the current filter can be comared. 
        /// The string may depend on configurable options of the filter.
        /// </summary>
        String Signature { get; }

        /// <summary>
        /// Gets the Controller target of the plugin
        /// </summary>
        ICoreObject ControllerTarget {
            get;
        }


        /// <summary>
        /// indicates that something within the filter has changed - the filter cannot be reusesd
        /// </summary>
        event EventHandler UpdateRequest;
    }

    /// <summary>
    /// SetInstructionFilter installs a filter. InstructionFilterChanged carries no data, so
    /// handlers read InstructionFilter again.
    /// </summary>
    public interface IInstructionFilterable
    {
        event EventHandler InstructionFilterChanged;

        void SetInstructionFilter(IInstructionFilter filter);
    }

    public interface IInstructionFilterProvider
    {
        IInstructionFilter InstructionFilter { get;  }
    }

    /// <summary>
    /// Combines both interfaces, so SetInstructionFilter and InstructionFilter act on the same
    /// object.
    /// </summary>
    public interface IInstructionService : IInstructionFilterable, IInstructionFilterProvider
    {
        IInstructionSetProvider BasicInstructions { get; }
        IInstructionSetProvider ExtendedInstructions { get; }
        IInstructionSetProvider Technology { get; }
        IInstructionSetProvider Communication { get; }
        IInstructionSetProvider OptionalPackages { get; }

        /// <summary>
        /// Input is a guid typegroup identifier string and a guid library string.
        /// 
        /// Examples:
        ///     String typeIdentifier = 4abe732b-5f33-4324-8094-d02dc9266d40;
        ///     String libIdentifier = 9d5d8258-ab30-4733-9f25-06b022f693a4;
        /// 
        /// Result should be a version of the instruction, e.g. GE_TIME V2.0
        /// for the built-in S7 1500 PLC.
        /// </summary>
        /// <param name="typeGuid"></param>
        /// <param name="libGuid"></param>
        /// <returns></returns>
        string GetCurrentElementVersion(string typeGuid, string libGuid);
    }

    public interface IInstructionSetProvider
    {
        event EventHandler InstructionSetChanged;

        /// <summary>
        /// InstructionSet and InstructionSetRaw are two separate arrays. InstructionSetChanged
        /// signals that both should be read again.
        /// </summary>
        IGuiNode[] InstructionSet { get; }
        IGuiNode[] InstructionSetRaw { get; }
        IGuiElementNode[] GetDefaultFavorites();

        /// <summary>
        /// Looks up one element by its identifier string.
        /// </summary>
        IGuiElementNode FindInstruction(String identifier);
    }
}
