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
        DownMost = 8
    }



    public enum NavigationResult
    {
        /// <summary>
        /// Unhandled = 0 is default(NavigationResult), so an unassigned result counts as unhandled.
        /// </summary>
        Unhandled = 0,
        Handled = 1,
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
