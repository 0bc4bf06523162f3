using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface
{
    /// <summary>
    /// Input network; every list may be null, so callers must check before enumerating.
    /// </summary>
    internal interface IFldNetData : IPurgeDataTextLad
    {
        #region Properties
        /// <summary>
        /// gets the network language
        /// </summary>
        ProgrammingLanguage? Language { get; }

        /// <summary>
        /// gets a list of <see cref="IReferenceData"/> with network labels, can be null
        /// </summary>
        IList<IReferenceData> Labels { get; }

        /// <summary>
        /// gets a list of <see cref="IReferenceData"/> with network references, can be null
        /// </summary>
        IList<IReferenceData> References { get; }

        /// <summary>
        /// gets a list of <see cref="IPartData"/> with network parts, can be null
        /// </summary>
        IList<IPartData> Parts { get; }

        /// <summary>
        /// gets a list <see cref="IWireData"/> with network wires, can be null
        /// </summary>
        IList<IWireData> Wires { get; }
        #endregion Properties
    }
}
