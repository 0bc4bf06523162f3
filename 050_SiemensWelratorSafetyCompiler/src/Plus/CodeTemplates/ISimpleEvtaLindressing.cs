namespace Siemens.Welrator.Safety.Compiler.Plus.CodeTemplates
{
    internal interface ISimpleEvtaLindressing
    {
        /// <summary>
        /// One prefix for each access direction; both are read-only.
        /// </summary>
        string OutputPrefix { get; }
        string InputPrefix { get; }
    }
}
