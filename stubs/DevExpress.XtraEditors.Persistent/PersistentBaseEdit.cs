// Stands in for the DevExpress control library (no registry serves it): the settings of an editor, kept
// apart from the control so that they can be stored and shared.
using System;
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentBaseEdit
    {
        public bool ReadOnly { get; set; }

        public bool Enabled { get; set; } = true;
    }
}
