/*
 * Binds a column named "AcknowledgeOnArrive" in a grid of HMI objects to a shared CheckHashtable
 * keyed by object, instead of an object property. Writing a cell stores the value in the table and
 * raises the table's ValueChangedEvent. Name and DisplayNameLocalized cells become read-only only
 * when the object is marked deleted; every other column is disabled. The table field must be set
 * before cells are requested, because each attribute takes the current reference when it is
 * created.
 */
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    public class GridCheckListViewData : HmiObjectViewData
    {
        public CheckHashtable table;

        public GridCheckListViewData(IHmiObjectCollection collection, HmiObjectColumn[] columns)
            : base(collection, columns)
        {
        }

        protected override CellDescription GetCellDescription(string colIdent, object rowIdent)
        {
            IHmiObject hmiObj = ConvertToIHmiObject(rowIdent);
            
            // A new attribute is built on every request and takes whatever table holds at that
            // moment.
            if (colIdent == "AcknowledgeOnArrive")
            {
                return new CellDescription(
                    new GridCheckListObjectAttribute(hmiObj, string.Empty){table = table}
                );
            }
            
            
            CellDescription cellDesc = base.GetCellDescription(colIdent, rowIdent);
            // For name columns, cells of deleted objects become read-only; other name cells keep
            // the base restriction.
            if (colIdent == "Name" || colIdent == "DisplayNameLocalized")
            {
                IHmiObjectState hmiObjectState = hmiObj as IHmiObjectState;
                if (hmiObjectState != null && hmiObjectState.Deleted == true)
                {
                    cellDesc.CellRestriction = CellDescription.CellRestrictions.ReadOnly;
                }
            }
            else //not enabled cells
            {
                // Every column except the two name columns and the check column is disabled.
                cellDesc.CellRestriction = CellDescription.CellRestrictions.NotEnabled;
            }

            return cellDesc;
        }
    }
        
    public class GridCheckListObjectAttribute : ObjectAttribute
    {
        public CheckHashtable table;
        public GridCheckListObjectAttribute(object referingObject, string key) : base(referingObject, key)
        {
        }

        public override object ReadAttribute()
        {
            // Hashtable returns null for a missing key, so an object that was never written reads
            // as null rather than false.
            return table[referringObject];
        }

        public override void WriteAttribute(object obj)
        {
            // The table is updated before the event fires, so handlers reading the table see the
            // new value.
            table[referringObject] = obj;
            table.FireValueChangedEvent(referringObject,obj);
        }
    }
    
    public class CheckHashtable : System.Collections.Hashtable
    {

        public class ValueChangedEventArgs : System.EventArgs
        {
            private object key;
            private object val;
            public object Key
            {
                get { return key; }
            }

            public object Value
            {
                get { return val; }
            }
          
            public ValueChangedEventArgs(object key, object val)
            {
                this.key = key;
                this.val = val;
            }
        }

        public delegate void ValueChangedEventHandle(object sender, ValueChangedEventArgs e);

        public event ValueChangedEventHandle ValueChangedEvent;

        /// <summary>
        /// Nothing is raised without subscribers. Plain indexer writes to the table do not raise
        /// the event; only this method does.
        /// </summary>
        public void FireValueChangedEvent(object key, object newValue)
        {
            if (ValueChangedEvent != null)
            {
                ValueChangedEventArgs e = new ValueChangedEventArgs(key, newValue);
                ValueChangedEvent(this, e);
            }
        }
    }
}
