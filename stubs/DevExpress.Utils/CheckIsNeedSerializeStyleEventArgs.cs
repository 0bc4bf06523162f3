// Stands in for the DevExpress control library (no registry serves it): the question whether a view style
// is to be saved.
using System;
namespace DevExpress.Utils
{
    public class CheckIsNeedSerializeStyleEventArgs : EventArgs
    {
    }
}
