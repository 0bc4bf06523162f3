/*-------------------------------------------------------------------------------------------------------
''
'' File:       PnDxTableServiceCollection.cs
'' Date:       February 2023
''
'' Description:
'' Implementation of DomainGrid Table Service class
''
''-----------------------------------------------------------------------------------------------------*/

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System;
using System.Collections;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas
{
    /// <summary> 
    /// PnDxTableService implementation for of PnDxPage
    /// </summary>
    public class PnDxTableServiceCollection : DlcBase, IDomainGridObjectCollection, IDomainGridObjectCollectionEvents
        ,IDisposable
    {
        /// <summary>
        /// Context object provided by DomainGridControl (used while creating a new instance of this class)
        /// </summary>
        private object m_ContextObject = null;
        /// <summary>
        /// TableService instance (used while creating a new instance of this class)
        /// </summary>
        private PnDxTableService m_TableService = null;

        /// <summary>
        /// Collection containing the DxTableServiceObjects in the order to be displayed in the table
        /// </summary>
        private IList m_ObjectList = new ArrayList();

        /// <summary>
        /// List containing the Dictionary for each object, used while building the objectList
        /// </summary>
        private IList m_AttributeSetCollection = new ArrayList();

        /// <summary>
        /// Released through the DlcManager in Detach when it is set, then cleared there and again
        /// in Dispose.
        /// </summary>
        private IHwcnBasicsFacade m_HwcnBasicsFacade = null;

        /// <summary>
        /// Table of the data elements of the objects in the list
        /// </summary>
        private IDictionary m_DublicateObjectTable = new Hashtable();
        /// <summary>
        /// Set only by Dispose(true), so a second Dispose call returns at once instead of running
        /// Clear on lists that are already null.
        /// </summary>
        private bool m_Disposed = false;

        /// <summary>
        /// Gets PnDxTableService
        /// </summary>
        /// <returns>
        /// The <see cref="PnDxTableService"/>
        /// </returns>
        public PnDxTableService PnDxTableService
        {
            get
            {
                // Holds the owning service passed to the constructor; Detach and Dispose reset it
                // to null.
                return m_TableService;
            }
            set
            {
                m_TableService = value;
            }
        }

        /// <summary>
        /// Method for getting Context Object
        /// </summary>
        public object Context
        {
            get
            {
                // PnDxTableService.GetRootItems stores the grid's context here before the
                // collection is attached, and BuildAttributeSet copies it into every attribute
                // set's GridContextItem.
                return m_ContextObject;
            }
            set
            {
                m_ContextObject = value;
            }
        }

        /// <summary>
        /// Get the HwcnBasicsFacade.
        /// </summary>
        public IHwcnBasicsFacade HwcnBasicsFacade
        {
            get
            {
                return m_HwcnBasicsFacade;
            }
        }

        /// <summary>
        /// Gets the table service object at the given index
        /// </summary>
        public IDomainGridObject this[int index]
        {
            get
            {
                // The cast requires every entry to be a PnDxTableServiceObject; a different object
                // added through IList.Add would raise InvalidCastException here, and an index
                // outside 0..Count-1 raises ArgumentOutOfRangeException.
                return (PnDxTableServiceObject)this.m_ObjectList[index];
            }
        }

        // IList------------------------------------------------------------------------------------------------------//
        bool IList.IsFixedSize
        {
            get
            {
                return this.m_ObjectList.IsFixedSize;
            }
        }

        bool IList.IsReadOnly
        {
            get
            {
                return this.m_ObjectList.IsReadOnly;
            }
        }

        object IList.this[int index]
        {
            get
            {
                return this.m_ObjectList[index];
            }
            set
            {
                this.m_ObjectList[index] = value;
            }
        }

        void IList.RemoveAt(int index)
        {
            // The object is read before ArrayList.RemoveAt runs, because after removal the same
            // index would point at the following row and the wrong key would leave the duplicate
            // table.
            PnDxTableServiceObject obj = this.m_ObjectList[index] as PnDxTableServiceObject;
            if ((obj != null) && obj.DataElement != null)
            {
                this.m_DublicateObjectTable.Remove(obj.DataElement);
            }
            this.m_ObjectList.RemoveAt(index);
        }

        void IList.Insert(int index, object value)
        {
            // A null value is ignored silently, so neither the list nor the duplicate table
            // changes.
            if (value == null)
            {
                return;
            }

            PnDxTableServiceObject obj = null;
            // An entry is added to the duplicate table only when the value is a
            // PnDxTableServiceObject. Otherwise the value goes into the list alone.
            if (value is PnDxTableServiceObject)
            {
                obj = value as PnDxTableServiceObject;
            }
            if ((obj != null) && (obj.DataElement != null))
            {
                // Hashtable.Add throws ArgumentException when this DataElement is already a key,
                // and it runs before the list insert, so a duplicate leaves m_ObjectList
                // unchanged.
                this.m_DublicateObjectTable.Add(obj.DataElement, obj.DataElement);
            }
            this.m_ObjectList.Insert(index, value);
        }

        void IList.Remove(object value)
        {
            PnDxTableServiceObject obj = value as PnDxTableServiceObject;
            if (obj != null && (obj.DataElement != null))
            {
                // Hashtable.Remove does nothing for a missing key, and ArrayList.Remove removes
                // only the first entry equal to value.
                this.m_DublicateObjectTable.Remove(obj.DataElement);
            }
            this.m_ObjectList.Remove(value);
        }

        bool IList.Contains(object value)
        {
            return this.m_ObjectList.Contains(value);
        }

        int IList.IndexOf(object value)
        {
            return this.m_ObjectList.IndexOf(value);
        }

        int IList.Add(object value)
        {
            if (value == null)
            {
                // A null value is not stored, yet 0 is returned, the same index the first real
                // item would have.
                return 0;
            }

            PnDxTableServiceObject obj = null;
            if (value is PnDxTableServiceObject)
            {
                obj = value as PnDxTableServiceObject;
            }
            if ((obj != null) && (obj.DataElement != null))
            {
                // As in Insert, a DataElement already in the table makes Add throw before the
                // value reaches m_ObjectList.
                this.m_DublicateObjectTable.Add(obj.DataElement, obj.DataElement);
            }
            return this.m_ObjectList.Add(value);
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get
            {
                return this.m_ObjectList.IsSynchronized;
            }
        }

        public int Count
        {
            get
            {
                // After Dispose sets m_ObjectList to null, Count reports 0 instead of throwing.
                if (this.m_ObjectList != null)
                {
                    return m_ObjectList.Count;
                }
                return 0;
            }
        }

        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            return;
        }

        object System.Collections.ICollection.SyncRoot
        {
            get
            {
                return null;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return (this.m_ObjectList.GetEnumerator());
        }

        event DomainGridObjectCollectionEventHandler IDomainGridObjectCollectionEvents.ObjectAddedToCollectionEvent
        {
            add
            {
                // Handlers are kept in the private m_ObjectAddedToCollectionEvent, which
                // RefreshGridRow raises.
                this.m_ObjectAddedToCollectionEvent += value;
            }

            remove
            {
                this.m_ObjectAddedToCollectionEvent -= value;
            }
        }

        event DomainGridObjectCollectionEventHandler IDomainGridObjectCollectionEvents.ObjectRemovedFromCollectionEvent
        {
            // The handler is discarded, so subscribers to this event are never called.
            add
            {
                //Not used so far, but must be defined for interface
                return;
            }

            remove
            {
                //Not used so far, but must be defined for interface
                return;
            }
        }

        void IDomainGridObjectCollectionEvents.SuspendEvents()
        {
            return;
        }

        void IDomainGridObjectCollectionEvents.ResumeEvents()
        {
            return;
        }

        /// <summary>
        /// Backing event for ObjectAddedToCollectionEvent; Dispose sets it to null, dropping all
        /// handlers.
        /// </summary>
        private event DomainGridObjectCollectionEventHandler m_ObjectAddedToCollectionEvent;

        /// <summary>
        /// PnDxTableService.GetRootItems builds a new collection on every call, passing itself,
        /// after detaching the previous one.
        /// </summary>
        public PnDxTableServiceCollection(PnDxTableService dxTableService)
        {
            m_TableService = dxTableService;
        }

        /// <summary>
        /// Applies when the domain grid is closed completely at DxTable
        /// </summary>     
        protected virtual void Dispose(bool disposing)
        {
            if (m_Disposed)
            {
                return;
            }
            if (disposing)
            {
               
                // Clear must run before the fields below are nulled, because it disposes each row
                // through m_ObjectList and empties m_DublicateObjectTable.
                this.Clear();
                this.m_AttributeSetCollection = null;
                this.m_ContextObject = null;
                this.m_ObjectAddedToCollectionEvent = null;
                this.m_ObjectList = null;
                this.m_TableService = null;
                this.m_HwcnBasicsFacade = null;
                this.m_DublicateObjectTable = null;
                m_Disposed = true;
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the base attach is done; GetRootItems calls this after SetCommandRouter so that the
        /// collection is available to the command target.
        /// </summary>
        public override bool Attach(IWorkingContext workingContext)
        {
            if (!base.Attach(workingContext))
            {
                return false;
            }

            return true;
        }

        public override Automation.Basics.IDlc Clone(Automation.Basics.IWorkingContext workingContext)
        {
            return null;
        }

        public override void Detach()
        {
            // Rows are disposed and removed first, so the Clear inside the later Dispose finds a
            // count of 0 and only empties the lists.
            this.Clear();
            this.m_ContextObject = null;
            this.m_TableService = null;

            if (this.WorkingContext != null)
            {
                if (this.m_HwcnBasicsFacade != null)
                {
                    // The facade is unloaded only while a working context is still attached, since
                    // unloading needs its DlcManager.
                    this.WorkingContext.DlcManager.Unload(this.m_HwcnBasicsFacade as IDlc);
                }
            }

            this.m_HwcnBasicsFacade = null;

            base.Detach();
            // Dispose runs after base.Detach and ends by setting m_Disposed, so a later Dispose
            // call from PnDxTableService returns without work.
            Dispose();
        }        

        // IDomainGridObjectCollection-------------------------------------------------------------------------------// 
        
        /// <summary>
        /// Finds deep for the provided value, used for direct search which we dont support
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        int IDomainGridObjectCollection.FindDeep(object value)
        {
            // A result of -1 reports that the value was not found.
            return -1;
        }

        void IDomainGridObjectCollection.ExecuteQuery()
        {
            // Every call appends another empty row; nothing is cleared first, so two calls give
            // two rows that both have Id "0".
            InsertEmptyRow(null);
        }

        object IDomainGridObjectCollection.SortCondition
        {
            get
            {
                return null;
            }
            // The assigned value is dropped, and the getter keeps returning null.
            set
            {
            }
        }

        object IDomainGridObjectCollection.Filter
        {
            get
            {
                return null;
            }

            set
            {
            }
        }

        void IDomainGridObjectCollection.CopyTo(IDomainGridObject[] array, int index)
        {
        }

        bool IDomainGridObjectCollection.Contains(IDomainGridObject value)
        {
            // True is returned for any value, including one not in m_ObjectList.
            return true;
        }

        void IDomainGridObjectCollection.Remove(IDomainGridObject value)
        {
            // Delete runs on the object before it leaves the list, and a null value throws
            // NullReferenceException here; m_DublicateObjectTable is not touched by this path.
            value.Delete();
            this.m_ObjectList.Remove(value);
        }

        int IDomainGridObjectCollection.IndexOf(IDomainGridObject value)
        {
            // Every value reports index 0.
            return 0;
        }

        IDomainGridObject IDomainGridObjectCollection.Lookup(object id)
        {
            foreach (IDomainGridObject dgObject in this.m_ObjectList)
            {
                // Operator == on object compares references, so a boxed int 5 does not match a
                // separately boxed 5; PnDxTableService.Lookup relies on this search.
                if (id == dgObject.Id)
                {
                    return dgObject;
                }
            }

            return null;
        }

        IDomainGridObject IDomainGridObjectCollection.CreateNewItem(int index, string attributeId, object value)
        {
            return null;
        }

        IDomainGridObject IDomainGridObjectCollection.CreateNewItem(int index)
        {
            // No new object is built: the existing row at index is returned, null if that entry is
            // not an IDomainGridObject, and an index past the end throws.
            return this.m_ObjectList[index] as IDomainGridObject;
        }

        bool IDomainGridObjectCollection.IsAttributeSupported4NewItem(int index, string attributeId)
        {
            return true;
        }

        bool IDomainGridObjectCollection.IsAttributeReadOnly4NewItem(int index, string attributeId)
        {
            return false;
        }

        Type IDomainGridObjectCollection.GetAttributeType4NewItem(int index, string attributeId)
        {
            return null;
        }

        IList IDomainGridObjectCollection.GetSupportedAttributeValues4NewItem(int index, string attributeId)
        {
            return null;
        }

        // Custom Methods---------------------------------------------------------------------------------------------// 

        /// <summary>
        /// Returns list of all objects (including categories)
        /// </summary>
        public IList GetObjectList()
        {
            // The live list is returned, not a copy, so entries added or removed through it bypass
            // m_DublicateObjectTable.
            return m_ObjectList;
        }

        /// <summary>
        /// Clear of existing objects
        /// </summary>
        public void Clear()
        {
            if (this.m_ObjectList != null)
            {
                // The count is read once before the loop, and each entry is cast to
                // PnDxTableServiceObject, so any other type in the list raises
                // InvalidCastException.
                int count = this.m_ObjectList.Count;
                if (count > 0)
                {
                    for (int i = 0; i < count; ++i)
                    {
                        ((PnDxTableServiceObject)this.m_ObjectList[i]).Dispose();
                    }
                }
                // Rows are disposed before the duplicate table and list are emptied.
                this.m_DublicateObjectTable.Clear();
                this.m_ObjectList.Clear();
            }
            if (this.m_AttributeSetCollection != null)
            {
                this.m_AttributeSetCollection.Clear();
            }
        }
        public void RefreshGridRow(Int16 row)
        {
            // At least one handler must be subscribed through ObjectAddedToCollectionEvent, since
            // the event is invoked without a null check; the handler receives the live object list
            // and the row number.
            this.m_ObjectAddedToCollectionEvent(this.GetObjectList(), new DomainGridObjectCollectionEventArgs(row));
        }
        /// <summary>
        /// Used to insert rows into the tableview
        /// </summary>
        private void InsertEmptyRow(IConfigBase dxDeviceItem)
        {
            // Traced for ExecuteQuery: BuildAttributeSet(null, null, "EmptyRow", 0) passes the
            // guard because of "EmptyRow", sets Id to "0" and fills no address, slave or device
            // fields.
            PnDxAttributeSet attributeSet = this.BuildAttributeSet(null, dxDeviceItem, "EmptyRow", 0);
            // Attribute sets and row objects are appended together, so m_AttributeSetCollection
            // and m_ObjectList grow in step.
            this.m_AttributeSetCollection.Add(attributeSet);

            PnDxTableServiceObject objEmptyRow = new PnDxTableServiceObject(null, this, attributeSet);
            this.m_ObjectList.Add(objEmptyRow);
            if ((objEmptyRow != null) && (objEmptyRow.DataElement != null))
            {
                this.m_DublicateObjectTable.Add(objEmptyRow.DataElement, objEmptyRow.DataElement);
            }
        }

        /// <summary>
        /// Builds the attribute set of the table view
        /// </summary>
        private PnDxAttributeSet BuildAttributeSet(IConfigBase virtualSubmodule, IConfigBase deviceItem, string currentItem, int currentId)
        {
            // Without a virtual submodule only "EmptyRow", "Headerline" and "Containerline"
            // produce a set; for example (null, device, "ISlave", 3) returns null.
            if ((virtualSubmodule == null) && (currentItem != "EmptyRow") && (currentItem != "Headerline") && (currentItem != "Containerline"))
            {
                return null;
            }

            PnDxAttributeSet attributeSet = new PnDxAttributeSet();
            AttributeAccessCode accessCode = new AttributeAccessCode();

            attributeSet.CurrentItem = currentItem;
            attributeSet.GridContextItem = m_ContextObject;
            // The numeric id becomes its decimal string, so 0 gives "0".
            attributeSet.Id = currentId.ToString();

            if (currentItem == "ISlave")
            {
                attributeSet.IsSlave = true;
            }

            // Address Object
            if (virtualSubmodule != null)
            {
                // These tests use the runtime class name from GetType().Name, not an interface
                // type, and they are separate ifs, so one object can fill more than one slot.
                if (virtualSubmodule.GetType().Name == "IConfigBase" || virtualSubmodule.GetType().Name == "DirectDataExchange") 
                {
                    //DirectDataExchange object
                    attributeSet.DirectDataExchange = virtualSubmodule;
                }

                // The null check guards the second test only, which reads ConfigObjectType.Name; a
                // class named AddressObject is accepted even when ConfigObjectType is null.
                if (virtualSubmodule.ConfigObjectType != null)
                {
                    if (virtualSubmodule.GetType().Name == "AddressObject" || virtualSubmodule.ConfigObjectType.Name == "AddressContainer")
                    {
                        //AddressObject or AddressContainer object
                        attributeSet.AddressObject = virtualSubmodule;
                    }
                }
                // A DeviceItem class whose ConfigObjectType is named AddressContainer sets both
                // AddressObject and SlaveObject.
                if (virtualSubmodule.GetType().Name == "DeviceItem")
                {
                    //Slave/MSlave object
                    attributeSet.SlaveObject = virtualSubmodule;
                }
            }
            // Local DeviceItem Object
            if (deviceItem != null)
            {
                attributeSet.LocalDeviceItem = deviceItem;
                // Both name fields receive the same value, read from the device item's "Name"
                // attribute as a string.
                attributeSet.LocalDeviceItemName = attributeSet.DeviceItem1Name
                    = deviceItem.AttributeAccess.GetAnyAttribute<string>("Name", accessCode, null);
            }

            // RemoteDeviceItem is the same object as LocalDeviceItem, and it is set only when a
            // slave object was recognized above.
            if (attributeSet.SlaveObject != null)
            {
                //Matching: Remote DeviceItem Object
                attributeSet.RemoteDeviceItem = deviceItem;
            }

            // Each attribute set keeps a back reference to the collection that built it.
            attributeSet.TableServiceCollection = this; //IDomainGridObjectCollection

            return attributeSet;
        }
    }
}
