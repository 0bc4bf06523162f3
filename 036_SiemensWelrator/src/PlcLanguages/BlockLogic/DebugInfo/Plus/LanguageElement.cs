using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus
{
    /// <summary>
    /// An element of the program code for debugging: the compile unit and the element's uid within it.
    /// Two elements with the same ids are equal, so an element can key a dictionary (see CallStore).
    /// </summary>
    public sealed class LanguageElement : IEquatable<LanguageElement>
    {
        public LanguageElement(int compileUnitId, int elementId)
        {
            CompileUnitId = compileUnitId;
            ElementId = elementId;
        }

        /// <summary>The ref id of the compile unit that holds the element.</summary>
        public int CompileUnitId { get; }

        /// <summary>The uid of the element within its compile unit.</summary>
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
