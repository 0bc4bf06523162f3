/*
 * Describes an ident that addresses a span inside an Area, given by offset and length; all three
 * are readable in reader mode.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    public interface INativeAreaAccess : IIdent
    {
        [ReaderMode_ReadAllowed()]
        Area Area { get; }
        [ReaderMode_ReadAllowed()]
        uint Offset { get; }
        [ReaderMode_ReadAllowed()]
        uint Length { get; }
    }
}
