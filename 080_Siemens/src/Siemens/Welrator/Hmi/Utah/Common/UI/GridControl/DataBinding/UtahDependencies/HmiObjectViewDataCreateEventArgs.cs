using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies
{
    #region Event argument classes

    /// <summary>
    /// Event argument class for IHmiObject created event.
    /// </summary>
    public class HmiObjectViewDataCreateEventArgs : EventArgs
    {
        /// <summary>
        /// Row id of first new row
        /// </summary>
        private object startingRowId;

        /// <summary>
        /// Scrolling direction of data grid
        /// </summary>
        private bool directionFlag;

        /// <summary>
        /// Newly created Hmi object
        /// </summary>
        private IHmiObject newObject;

      /// <summary>
      /// Hints to create a new object. This is forwarded from current row where user has typed in.
      /// </summary>
      private CreationHints creationHints;

        #region Construction/Destruction

        /// <summary>
        /// Creates an instance of HmiObjectViewDataCreateEventArgs
        /// </summary>
        /// <param name="startingRowId">Row id of first new row</param>
        /// <param name="directionFlag">Scrolling direction of data grid</param>
      /// <param name="creationHints">Hints to create a new object.</param>
      public HmiObjectViewDataCreateEventArgs(object startingRowId, bool directionFlag, 
          CreationHints creationHints)
        {
            // NewObject is left null here; a handler of the create event sets it to report the
            // created object.
            this.startingRowId = startingRowId;
            this.directionFlag = directionFlag;
          this.creationHints = creationHints;
            // Stays null if no handler creates an object, so callers must check for null.
            this.newObject     = null;
        }

        
        #endregion

        /// <summary>
        /// Handy access
        /// </summary>
        public object StartingRowId
        {
            get 
            { 
                return this.startingRowId;
            }
        }

    /// <summary>
    /// Handy access
    /// </summary>
    public bool DirectionFlag
    {
      get
      {
        return this.directionFlag;
      }
    }

    /// <summary>
    /// Handy access
    /// </summary>
    public CreationHints CreationHints
    {
      get
      {
        return this.creationHints;
      }
    }

        /// <summary>
        /// Handy access
        /// </summary>
        public IHmiObject NewObject
        {
            get 
            { 
                return this.newObject; 
            }
            set 
            { 
                // Written by the event handler that created the object and read back by the
                // raiser.
                this.newObject = value; 
            }
        }
    }
    #endregion
}
