using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface
{
    /// <summary>
    /// Input wire; UId and IsPowerline are nullable, and Connections holds ends of any connection
    /// kind.
    /// </summary>
    internal interface IWireData : IPurgeDataTextLad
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
