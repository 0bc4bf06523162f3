using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
  /// <summary>
  /// Object provided by an UIControlScrollEvent containg the necessary information about the scrolling event.
  /// </summary>
  public class UIControlScrollEventArgs : EventArgs
  {
    public UIControlScrollEventArgs(int newValue, int oldValue, UIControlScrollOrientation orientation)
    {
      NewValue            = newValue;
      OldValue            = oldValue;
      ScrollOrientation   = orientation;
    }
    /// <summary>
    /// When no previous value is known, OldValue is set to -1 as a marker.
    /// </summary>
    public UIControlScrollEventArgs(int newValue, UIControlScrollOrientation orientation) : this(newValue,-1,orientation)
    { }


    /// <summary>
    /// The new value for a scrollbar.
    /// </summary>
    public int           NewValue           {get; set;}
    /// <summary>
    /// The old value for a scrollbar.
    /// </summary>
    public int OldValue { get; private set; }
    /// <summary>
    /// The Orientation of the ScrollBar. If the Orientation is UIControlScrollOrientation.Both, both, horizontal
    /// and vertical ScrollBar changed their state.
    /// </summary>
    public UIControlScrollOrientation ScrollOrientation  {get; set;}
  }
}
