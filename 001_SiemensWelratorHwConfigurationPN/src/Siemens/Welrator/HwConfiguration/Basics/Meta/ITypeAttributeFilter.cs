namespace Siemens.Welrator.HwConfiguration.Basics.Meta
{
    /// <summary>
    /// A filter over the attributes of the config object types of the meta service (e.g. their
    /// order number), by which the types are searched.
    /// </summary>
    public interface ITypeAttributeFilter
    {
        /// <summary>
        /// Adds the condition that the string attribute has the value; false where the filter
        /// can't take the condition (then nothing is searched).
        /// </summary>
        bool AddStringFilter(string attributeName, string value, bool matchWholeValue, bool ignoreCase);
    }
}
