using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface
{
    /// <summary>
    /// Input wire; Connections may mix part, call part parameter and reference ends.
    /// </summary>
    internal interface IWireData : IPurgeData
    {
        /// <summary>
        /// gets the uid of the wire
        /// </summary>
        int? UId { get; }

        /// <summary>
        /// gets the is powerline flag
        /// </summary>
        bool? IsPowerline { get; }

        /// <summary>
        /// gets a List of <see cref="IConnectionBaseData"/> which this wire connects
        /// </summary>
        IList<IConnectionBaseData> Connections { get; }
    }
}
