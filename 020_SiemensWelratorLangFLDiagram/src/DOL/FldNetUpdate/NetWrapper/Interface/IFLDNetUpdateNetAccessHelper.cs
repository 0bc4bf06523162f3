/*
 * Read side of a net under update: it looks up parts and references by integer UId and exposes the
 * powerline wire and the compile unit's ref id.
 */
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface
{
    internal interface IFLDNetUpdateNetAccessHelper
    {
        bool IsEnoDeactivationSupported();

        int CompileUnitRefID { get; }

        bool IsEmpty();

        IFLDNetUpdateWire GetPowerlineWire();

        IEnumerable<IFLDNetUpdatePart> GetParts();

        /// <summary>
        /// GetPart returns the part directly, while TryGetPart reports through its bool whether
        /// that UId exists and passes the part out.
        /// </summary>
        IFLDNetUpdatePart GetPart(int uId);

        bool TryGetPart(int uId, out IFLDNetUpdatePart part);

        IEnumerable<IFLDNetUpdateReference> GetReferences();

        bool TryGetReference(int uId, out IFLDNetUpdateReference reference);
    }
}
