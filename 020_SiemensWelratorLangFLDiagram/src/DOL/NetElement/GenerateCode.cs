/*
 * Delegate type that receives a part connection and a code fragment.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;

internal delegate void GenerateCode(IFLDPartConnection con, IFLDCodeFragment fragment);
