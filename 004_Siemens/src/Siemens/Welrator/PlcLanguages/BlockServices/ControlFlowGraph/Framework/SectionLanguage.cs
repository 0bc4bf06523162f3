/*
 * Undef is value 0 and so is the default language.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
    internal enum SectionLanguage
    {
        Undef,
        Stl,
        Fld,
        Graph,
        Brivobex,
        Mc7plus
    }
}
