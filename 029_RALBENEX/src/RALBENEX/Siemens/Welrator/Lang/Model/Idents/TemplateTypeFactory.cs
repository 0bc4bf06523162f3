namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// <para>Factory to create an enumeration value of <see cref="global::Siemens.Simatic.Lang.Model.Idents.TemplateType"/></para>
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class TemplateTypeFactory : IEnumerationFactory
    {
        /// <summary>
        /// <para>creates an enumeration from an int value</para>
        /// </summary>
        /// <param name="value"> value to create object for </param>
        /// <returns> created object </returns>
        public object CreateEnumeration(int value)
        {
            // Out-of-range ints are not rejected here; the result is a TemplateType holding the
            // raw stored number.
            return (global::Siemens.Welrator.Lang.Model.Idents.TemplateType)value;
        }
    }
}
