using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal.CrossReference
{
    /// <summary>
    /// Line and column of a cross-referenced item in a textual network.
    /// </summary>
    [PublicUse]
    public struct Position
    {
        public Position(int line, int column)
        {
            Line = line;
            Column = column;
        }

        public int Line { get; }

        public int Column { get; }
    }
}
