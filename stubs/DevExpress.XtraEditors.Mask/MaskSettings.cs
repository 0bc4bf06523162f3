// Stands in for the DevExpress control library (no registry serves it): the settings of an editor's mask by
// name (the mask, the kind of its manager, the placeholder ...).
using System.Collections.Generic;
namespace DevExpress.XtraEditors.Mask
{
    public class MaskSettings
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void Set(string name, object value)
        {
            values[name] = value;
        }
    }
}
