namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// <para>Factory to create an array of <see cref="global::Siemens.Simatic.Lang.Model.Idents.StringArr"/></para>
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class StringArrFactory : IArrayFactory
    {
        /// <summary>
        /// <para>creates a proper class for the array</para>
        /// </summary>
        /// <returns> created array</returns>
        public CoreArray CreateArray()
        {
            // Each call returns a fresh empty StringArr, so callers never share one array instance
            // between attributes.
            return new global::Siemens.Welrator.Lang.Model.Idents.StringArr();
        }

        /// <summary>
        /// <para>creates a proper class for the array buffer</para>
        /// </summary>
        /// <returns> created array</returns>
        public CoreArrayBuffer CreateArrayBuffer()
        {
            // The buffer type must match the array type from CreateArray, since the store pairs
            // the two for the same StringArr attribute.
            return new global::Siemens.Welrator.Lang.Model.Idents.StringArrBuffer();
        }
    }
}
