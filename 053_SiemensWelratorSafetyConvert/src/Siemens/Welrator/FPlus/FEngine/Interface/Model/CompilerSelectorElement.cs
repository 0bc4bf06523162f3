namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// A call name with its compiler selector, in the F-engine model (older model).
    /// </summary>
    public struct CompilerSelectorElement
    {
        public CompilerSelectorElement(string callName, string compilerSelector)
        {
            CallName = callName;
            CompilerSelector = compilerSelector;
        }

        public string CallName { get; set; }

        public string CompilerSelector { get; set; }
    }
}
