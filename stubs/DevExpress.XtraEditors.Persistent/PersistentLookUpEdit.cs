// Stands in for the DevExpress control library (no registry serves it): the settings of an editor that
// looks its value up in a list: where the list comes from, how wide it drops down, how typing searches it,
// and what happens to text that is not in it.
using System.Collections;
using System.ComponentModel;
using DevExpress.XtraEditors.Controls;
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentLookUpEdit : PersistentPopupBase
    {
        private LookUpData lookUpData;
        private int popupWidth = 200;
        private bool autoComplete = true;
        private int autoSearchColumnIndex;

        public event GetNotInListValueEventHandler GetNotInListValue;

        public event ProcessNewValueEventHandler ProcessNewValue;

        public LookUpData LookUpData
        {
            get { return lookUpData ?? (lookUpData = new LookUpData(MessageCenter)); }
        }

        // The rows of the data source (a list, or what a list source gives).
        public IList DataSource
        {
            get
            {
                object source = LookUpData.DataSource;
                IListSource listSource = source as IListSource;
                return listSource != null ? listSource.GetList() : source as IList;
            }
            set { LookUpData.DataSource = value; }
        }

        public int PopupWidth
        {
            get { return popupWidth; }
            set { if (popupWidth != value) { popupWidth = value; OnChanged("PopupWidth"); } }
        }

        public bool AutoComplete
        {
            get { return autoComplete; }
            set { if (autoComplete != value) { autoComplete = value; OnChanged("AutoComplete"); } }
        }

        public int AutoSearchColumnIndex
        {
            get { return autoSearchColumnIndex; }
            set { if (autoSearchColumnIndex != value) { autoSearchColumnIndex = value; OnChanged("AutoSearchColumnIndex"); } }
        }

        public bool ImmediatePopup { get; set; }

        public bool CaseSensitiveSearch { get; set; }

        public bool ThrowExceptionOnInvalidLookUpEditValueType { get; set; }

        // Offers typed text that is in no row to the handlers; true when one of them took it.
        public bool InternalProcessNewValue(object displayValue)
        {
            ProcessNewValueEventArgs e = new ProcessNewValueEventArgs(displayValue);
            ProcessNewValue?.Invoke(this, e);
            return e.Handled;
        }

        public string GetDisplayValueText(object value)
        {
            return GetDisplayText(value, Format, CustomFormat, FormatString);
        }

        // The row whose display field holds the value, or null.
        public object GetDataSourceRowByDisplayValue(object displayValue)
        {
            int index = LookUpDataAdapter.LocateValue(this, LookUpData.DisplayField, displayValue);
            return index < 0 ? null : DataSource[index];
        }

        public object GetKeyValueByDisplayValue(object displayValue)
        {
            int index = LookUpDataAdapter.LocateValue(this, LookUpData.DisplayField, displayValue);
            return index < 0 ? LookUpDataAdapter.Null(DataSource) : LookUpDataAdapter.GetValueByIndex(this, LookUpData.KeyField, index);
        }

        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.LookUpEditViewInfo(this);
        }
    }
}
