namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// <para>Factory to create an enumeration value of <see cref="global::Siemens.Simatic.Lang.Model.Idents.TemplatePos"/></para>
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class TemplatePosFactory : IEnumerationFactory
    {
        /// <summary>
        /// <para>creates an enumeration from an int value</para>
        /// </summary>
        /// <param name="value"> value to create object for </param>
        /// <returns> created object </returns>
        public object CreateEnumeration(int value)
        {
            // The cast keeps any int, including ones outside the TemplatePos members, so stored
            // values outside the known members survive a read unchanged.
            return (global::Siemens.Welrator.Lang.Model.Idents.TemplatePos)value;
        }
    }
}
