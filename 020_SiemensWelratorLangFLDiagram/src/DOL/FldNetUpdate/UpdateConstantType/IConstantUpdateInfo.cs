/*
 * Bundles what the constant-type update needs about one constant: its reference, part and
 * connection, the constant and its type, a list of candidate pin types, and a location that may be
 * null.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.UpdateConstantType
{
    internal interface IConstantUpdateInfo
    {
        IFLDReference Reference { get; }

        IFLDPartConnection Connection { get; }

        CrossRefLocation? CurrentXRefLocation { get; }

        IList<ISplSwType> PinTypeList { get; }

        IConstant Constant { get; }

        ISplSwType ConstantType { get; }

        IFLDPart Part { get; }
    }
}
