/*
 * An operand reference on a wire under update: it holds a settable ident, operand state and layer,
 * a fixed UId, and can be copied along with its ident or deleted through its builder.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CREFAndLREFUpdate;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface
{
    internal interface IFLDNetUpdateReference : IFLDNetUpdateWireConnection
    {
        IIdent Ident { get; set; }

        int UId { get;}

        OperandState State { get; set; }

        IFLDLayer Layer { get; set; }

        IFLDNetUpdateReferenceBuilderHelper ReferenceBuilder { get; }

        /// <summary>
        /// The new UId is optional, so null is passed when the caller has none to give.
        /// </summary>
        IFLDNetUpdateReference CopyReferenceToNewReferenceWithIdent(int? newReferenceUId = null);

        /// <summary>
        /// Nullable result, so a reference with no new location yields null.
        /// </summary>
        CrossRefLocation? TryGetNewLocation();
    }
}
