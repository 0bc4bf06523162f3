/*
 * Provides constant creation settings: block class GDB and programming language S7_GRAPH, which
 * the getters return unchanged on every read.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    public static class GlobalFioStatusBlockCreationData
    {
        public static BlockClass BlockType
        {
            get { return BlockClass.GDB; }
        }

        public static ProgrammingLanguage ProgrammingLanguage
        {
            get { return ProgrammingLanguage.S7_GRAPH; }
        }
    }
}
