// Stands in for the DevExpress control library (no registry serves it): an item of a saved collection,
// being read back.
using System;
using DevExpress.Utils.Serializing.Helpers;
namespace DevExpress.Utils.Serializing
{
    public class XtraItemEventArgs : EventArgs
    {
        public XtraItemEventArgs(object owner, object collection, XtraPropertyInfo item)
        {
            Owner = owner;
            Collection = collection;
            Item = item;
        }

        public object Owner { get; }

        public object Collection { get; }

        public XtraPropertyInfo Item { get; }
    }
}
