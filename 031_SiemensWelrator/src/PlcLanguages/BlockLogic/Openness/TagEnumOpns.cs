namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// The element names of the Openness XML (each the name of its constant).
    /// </summary>
    public static class TagEnumOpns
    {
        public const string Address = "Address";
        public const string Component = "Component";
        public const string Instance = "Instance";
        public const string Instruction = "Instruction";
        public const string NamelessParameter = "NamelessParameter";
        public const string Parameter = "Parameter";
        public const string TemplateValue = "TemplateValue";
        public const string Token = "Token";
    }
}
