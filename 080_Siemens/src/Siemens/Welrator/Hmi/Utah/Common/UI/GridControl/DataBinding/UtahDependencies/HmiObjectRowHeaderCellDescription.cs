using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies
{
    /// <summary>
    /// Row-header cell that subscribes to the rename, change and delete events selected in the view
    /// data and asks the grid to refresh when one fires.
    /// </summary>
    public class HmiObjectRowHeaderCellDescription : CellDescription
    {
        // Save event types to unregister event handlers afterwards in Detach
        private EventTypes eventTypes;
        // List the properties to check to avoid the instanz of an IHmiObject if not necessary
        private string[] changedProperties;

        // Constructor
        public HmiObjectRowHeaderCellDescription(ObjectAttribute content)
            : base(content)
        {
        }

        /// <summary>
        ///  method 'AttachEvent' actualize cell in the event that it occur by changes of 
        ///  specific events of object which are stored in the cell.
        /// </summary>
        protected override void AttachEvent()
        {
            // Guards against double subscription if the cell is attached again while still
            // attached.
            if (!eventAttached)
            {
                // Initialize variables
                eventTypes = EventTypes.None;
                // Cleared first so a failed attach leaves no filter from an earlier attach.
                changedProperties = null;
                string propertyNames = null;
                // Get the cell
                HmiObjectRowHeaderCell cell = Content.ReferringObject as HmiObjectRowHeaderCell;
                if (cell != null)
                {
                    // Get the view data
                    HmiObjectViewData objectViewData = cell.ViewData;
                    if (objectViewData != null)
                    {
                        eventTypes = objectViewData.RowHeaderEventTypes;
                        if (eventTypes != EventTypes.None)
                        {
                            // get the IHmiObjectEvent 
                            IHmiObjectEvents obj =  objectViewData.ConvertToIHmiObject(cell.RowIdent) as IHmiObjectEvents;
                            // eventsExists records whether the row still resolves to an object
                            // that raises events.
                            eventsExists = obj != null;
                            if (obj != null)
                            {
                                // Each flag is tested separately because RowHeaderEventTypes can
                                // combine several event types.
                                if ((eventTypes & EventTypes.ObjectRenamedEvent) != 0)
                                {
                                    obj.ObjectRenamedEvent += new ObjectRenamedEventHandler(HandleObjectRenamed);
                                }
                                if ((eventTypes & EventTypes.ObjectChangedEvent) != 0)
                                {
                                    obj.ObjectChangedEvent += new ObjectChangedEventHandler(HandleObjectChanged);
                                }
                                if ((eventTypes & EventTypes.ObjectDeletedEvent) != 0)
                                {
                                    obj.ObjectDeletedEvent += new HmiObjectEventHandler(HandleObjectDeleted);
                                }
                                propertyNames = objectViewData.RowHeaderChangedProperties;
                                if (propertyNames != null)
                                {
                                    // A list such as "Name;Comment" becomes two names; an empty
                                    // segment between two semicolons stays as an empty string.
                                    changedProperties = propertyNames.Split(';');
                                }
                                // Set only after subscribing, so DetachEvent unsubscribes only
                                // when handlers were added.
                                eventAttached = true;
                            }
                            else
                            {
                                // Reset so that DetachEvent skips unsubscribing when nothing was
                                // subscribed.
                                eventTypes = EventTypes.None;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///  method 'DetachEvent' removes event handlers for the case that the cell is no longer displayed.
        /// </summary>
        protected override void DetachEvent()
        {
            if (eventAttached)
            {
                // Cleared before unsubscribing so a repeated DetachEvent does nothing.
                eventAttached = false;
                if (eventTypes != EventTypes.None)
                {
                    // Get the cell
                    HmiObjectRowHeaderCell cell = Content.ReferringObject as HmiObjectRowHeaderCell;
                    if (cell != null)
                    {
                        // Get the view data
                        HmiObjectViewData objectViewData = cell.ViewData;
                        if (objectViewData != null)
                        {
                            // get the IHmiObjectEvent 
                            IHmiObjectEvents obj = objectViewData.ConvertToIHmiObject(cell.RowIdent) as IHmiObjectEvents;
                            if (obj != null)
                            {
                                if ((eventTypes & EventTypes.ObjectRenamedEvent) != 0)
                                {
                                    // A new delegate over the same instance method compares equal,
                                    // so this removes the handler added in AttachEvent.
                                    obj.ObjectRenamedEvent -= new ObjectRenamedEventHandler(HandleObjectRenamed);
                                }
                                if ((eventTypes & EventTypes.ObjectChangedEvent) != 0)
                                {
                                    obj.ObjectChangedEvent -= new ObjectChangedEventHandler(HandleObjectChanged);
                                }
                                if ((eventTypes & EventTypes.ObjectDeletedEvent) != 0)
                                {
                                    obj.ObjectDeletedEvent -= new HmiObjectEventHandler(HandleObjectDeleted);
                                }
                            }
                        }
                    }
                    // Reset even when the object could no longer be resolved, so a later attach
                    // starts clean.
                    eventTypes = EventTypes.None;
                    changedProperties = null;
                }
            }
            
        }

        /// <summary>
        ///  method 'HandleObjectRenamed' is event handler of object to update the cell.
        /// </summary>
        /// <param name="sender"> object sender</param>
        /// <param name="args"> event args </param>
        private void HandleObjectRenamed(object sender, ObjectRenamedEventArgs args)
        {
            OnCellDescriptionChanged(new AttributeChangeEventArgs());
        }

        /// <summary>
        ///  method 'HandleObjectChanged' is event handler of object to update the cell.
        /// </summary>
        /// <param name="sender"> object sender</param>
        /// <param name="args"> event args </param>
        private void HandleObjectChanged(object sender, ObjectChangedEventArgs args)
        {
            // Without a property name or a filter list, every change refreshes the cell; otherwise
            // only a listed property does.
            if (args != null && args.PropertyName != null && changedProperties != null && changedProperties.Length > 0)
            {
                for (int index = 0; index < changedProperties.Length; index++)
                {
                    // Comparison is ordinal and case-sensitive, so names must match the configured
                    // spelling exactly.
                    if (changedProperties[index].Equals(args.PropertyName))
                    {
                        OnCellDescriptionChanged(new AttributeChangeEventArgs());
                        // One refresh is enough even if the name is listed twice.
                        break;
                    }
                }
            }
            else
            {
                OnCellDescriptionChanged(new AttributeChangeEventArgs());
            }
            
        }

        /// <summary>
        ///  method 'HandleObjectDeleted' is event handler of object to update the cell.
        /// </summary>
        /// <param name="sender"> object sender</param>
        /// <param name="args"> event args </param>
        private void HandleObjectDeleted(object sender, HmiObjectEventArgs args)
        {
            OnCellDescriptionChanged(new AttributeChangeEventArgs());
        }
    }
}
