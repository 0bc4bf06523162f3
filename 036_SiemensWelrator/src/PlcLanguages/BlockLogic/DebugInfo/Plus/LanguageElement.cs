using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus
{
    /// <summary>
    /// A language element of a block: the compile unit it stands in and its element id there. Two elements
    /// with the same ids are equal, so that they can key the debug-info tables.
    /// </summary>
    public sealed class LanguageElement : IEquatable<LanguageElement>
    {
        public LanguageElement(int compileUnitId, int elementId)
        {
            CompileUnitId = compileUnitId;
            ElementId = elementId;
        }

        public int CompileUnitId { get; }

        public int ElementId { get; }

        public bool Equals(LanguageElement other)
        {
            return other != null && other.CompileUnitId == CompileUnitId && other.ElementId == ElementId;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as LanguageElement);
        }

        public override int GetHashCode()
        {
            return (CompileUnitId * 397) ^ ElementId;
        }

        public override string ToString()
        {
            return CompileUnitId + ":" + ElementId;
        }
    }
}
