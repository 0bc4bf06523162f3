/*
 * Callback that receives an old IIdent and the new IIdent that replaces it.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert;

public delegate void CallbackForReplacedTempIdents(IIdent oldIdent, IIdent newIdent);
