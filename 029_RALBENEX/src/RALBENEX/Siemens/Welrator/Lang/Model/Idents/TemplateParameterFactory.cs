namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// <para>Factory to create a struture of <see cref="global::Siemens.Simatic.Lang.Model.Idents.TemplateParameter"/></para>
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class TemplateParameterFactory : IStructureFactory
    {
        /// <summary>
        /// <para>creates a proper struct for the structure</para>
        /// </summary>
        /// <returns> new created structure </returns>
        public object CreateStructure()
        {
            // TemplateParameter is returned as its default value with every field zeroed or null,
            // and is boxed because the return type is object.
            return default(global::Siemens.Welrator.Lang.Model.Idents.TemplateParameter);
        }
    }
}
