// Stands in for the DevExpress control library (no registry serves it): a view style about to be created.
using System;
namespace DevExpress.Utils
{
    public class CreateViewStyleEventArgs : EventArgs
    {
    }
}
