using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>Marks objects of the configuration as read-only (e.g. the virtual I-device, which the user mustn't change or delete).</summary>
    public static class ReadOnlyHelper
    {
        private const string s_ReadOnlyAttribute = "ReadOnly";

        /// <summary>Marks the object read-only, or clears the mark (e.g. before the object is deleted).</summary>
        public static void SetObject(IConfigBase configObject, bool readOnly)
        {
            configObject?.AttributeAccess.SetAnyAttribute(s_ReadOnlyAttribute, readOnly);
        }
    }
}
