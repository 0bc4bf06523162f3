namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// <para>Factory to create an enumeration value of <see cref="global::Siemens.Simatic.Lang.Model.Idents.SimpleAccessModifier"/></para>
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class SimpleAccessModifierFactory : IEnumerationFactory
    {
        /// <summary>
        /// <para>creates an enumeration from an int value</para>
        /// </summary>
        /// <param name="value"> value to create object for </param>
        /// <returns> created object </returns>
        public object CreateEnumeration(int value)
        {
            // No range check is made; an int outside the declared members yields a
            // SimpleAccessModifier carrying the raw number rather than an error.
            return (global::Siemens.Welrator.Lang.Model.Idents.SimpleAccessModifier)value;
        }
    }
}
