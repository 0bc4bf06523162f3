// Stands in for the DevExpress control library (no registry serves it): the value of a field that a list
// does not hold, asked of the handler.
using System;
namespace DevExpress.XtraEditors.Controls
{
    public class GetNotInListValueEventArgs : EventArgs
    {
        public GetNotInListValueEventArgs(string fieldName, int recordIndex)
        {
            FieldName = fieldName;
            RecordIndex = recordIndex;
        }

        public string FieldName { get; }

        public int RecordIndex { get; }

        public object Value { get; set; }
    }
}
