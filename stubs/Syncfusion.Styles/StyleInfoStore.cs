// Stands in for the Syncfusion control library (no registry serves it): the values a style holds
// itself, by property name. A property it does not hold comes from the style's base styles.
using System.Collections;

namespace Syncfusion.Styles
{
    public class StyleInfoStore
    {
        readonly Hashtable m_Values = new Hashtable();

        public bool IsValueModified(string name)
        {
            return m_Values.ContainsKey(name);
        }

        public object GetValue(string name)
        {
            return m_Values[name];
        }

        public void SetValue(string name, object value)
        {
            m_Values[name] = value;
        }

        public void ResetValue(string name)
        {
            m_Values.Remove(name);
        }
    }
}
