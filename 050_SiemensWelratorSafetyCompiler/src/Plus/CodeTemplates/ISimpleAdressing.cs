namespace Siemens.Welrator.Safety.Compiler.Plus.CodeTemplates
{
    internal interface ISimpleAdressing
    {
        /// <summary>
        /// One prefix for each access direction; both are read-only.
        /// </summary>
        string OutputPrefix { get; }
        string InputPrefix { get; }
    }
}
