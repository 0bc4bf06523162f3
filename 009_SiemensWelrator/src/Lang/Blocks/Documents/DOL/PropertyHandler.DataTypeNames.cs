using System;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal partial class PropertyHandler
    {
        /// <summary>
        /// Whether the name is a data type's name (a type class's name in upper case; the unspecified, undefined and
        /// analogue classes aside), as the text ladder export tells it.
        /// </summary>
        private static bool HasDataTypeAsName(string name)
        {
            return Enum.GetValues(typeof(TypeClass)).Cast<TypeClass>()
                .Except(new[] { TypeClass.NotSpecified, TypeClass.Undefined, TypeClass.Analogue })
                .Any(typeClass => typeClass.ToString().ToUpperInvariant() == name);
        }
    }
}
