namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy
{
    /// <summary>
    /// Class represents a Stylesheet file for PasswordPolicy UI.
    /// </summary>
    internal class PlusPasswordPolicySettingFile : HwcnEmbeddedResourceFile
    {
        /// <summary>
        /// The base receives this type and uses it to supply the page stylesheet stream.
        /// </summary>
        public PlusPasswordPolicySettingFile()
            : base(typeof(PlusPasswordPolicySettingFile))
        {
        }
    }
}
