/*
 * Exposes the plain side of a user pin: data type, ident wrapper and cross-reference location,
 * with HasPlainLocation telling whether a plain location exists.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Common.Idents;

namespace Siemens.Welrator.Safety.Interface.Compiler;

internal interface IFUserPin
{
    TypeClass PlainDataType { get; }
    IIdentWrapper PlainIdentWrapper { get; }
    CrossRefLocation PlainXrefLocation { get; }
    bool HasPlainLocation { get; }
}
