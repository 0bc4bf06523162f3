using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace yy_lol
{
    // class that has the parameter statics
    public class global
    {
        /// <summary>
        /// Single static slot shared by every parser instance in the process, so a value set for
        /// one parse stays visible to later parses until it is overwritten.
        /// </summary>
        internal static ParserDeclaration.RetainType RetainType { get; set; }
    }
}
