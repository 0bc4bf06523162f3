using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Navigation
{
    public enum NavigationScope
    {
        /// <summary>
        /// Undef = 0 is the default value, so an unset scope reads as Undef.
        /// </summary>
        Undef = 0,
        NetworkHeader = 1,
        NetworkContent = 2,
        BlockHeader = 3,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        BlockInstance = 4,
        CurrentBlock = 5,
    }



    public enum NavigationType
    {
        Undef = 0,
        Up = 1,
        Down = 2,
        Left = 3,
        Right = 4,
        PageUp = 5,
        PageDown = 6,
        UpMost = 7,
        DownMost = 8,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Next = 9,
        Prev = 10,
        SearchResult = 11,
    }



    public enum NavigationResult
    {
        /// <summary>
        /// Unhandled = 0 is default(NavigationResult), so an unassigned result counts as unhandled.
        /// </summary>
        Unhandled = 0,
        Handled = 1,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Exist = 2,
        NoNavigation = 3,
        NoNext = 4,
    }



    public interface INavigationManager
    {
        NavigationResult Navigate(NavigationScope scope, NavigationType type);
    }



    public interface INavigationTarget
    {
        void Enter(NavigationType type);
    }

}
