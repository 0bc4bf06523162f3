namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The input of the statement-list parser (a string or a file input object of the parser library) together with the parser context that the parser's actions read.
    /// </summary>
    internal interface ParserInputContext : yy_lol.yy_inp_ptr
    {
        ICiFileObj ParserContext { get; }
    }
}
