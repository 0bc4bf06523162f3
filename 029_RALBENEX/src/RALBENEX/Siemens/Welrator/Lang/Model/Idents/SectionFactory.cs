namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// <para>Factory to create an enumeration value of <see cref="global::Siemens.Simatic.Lang.Model.Idents.Section"/></para>
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class SectionFactory : IEnumerationFactory
    {
        /// <summary>
        /// <para>creates an enumeration from an int value</para>
        /// </summary>
        /// <param name="value"> value to create object for </param>
        /// <returns> created object </returns>
        public object CreateEnumeration(int value)
        {
            // The int is cast without a range check, so a stored value with no named member still
            // comes back as a Section holding that raw number.
            return (global::Siemens.Welrator.Lang.Model.Idents.Section)value;
        }
    }
}
