// Stands in for the DevExpress control library (no registry serves it): what a designer frame is opened on:
// the object it edits, its caption, and where its design services come from.
using System;
namespace DevExpress.Utils.Frames
{
    public class XtraFrameBaseInit
    {
        public XtraFrameBaseInit(object editingObject, string caption, IServiceProvider serviceProvider)
        {
            EditingObject = editingObject;
            Caption = caption;
            ServiceProvider = serviceProvider;
        }

        public object EditingObject { get; }

        public string Caption { get; }

        public IServiceProvider ServiceProvider { get; }
    }
}
