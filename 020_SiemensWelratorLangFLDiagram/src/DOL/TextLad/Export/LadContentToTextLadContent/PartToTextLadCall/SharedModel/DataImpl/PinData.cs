/*
 * Immutable pin name, used here for negated and invisible connections and readable through the
 * input, output and part library interfaces.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.SharedModel.DataImpl
{
    internal class PinData : IPinData, IPinOutput, IPartLibPin
    {
        #region Properties

        public string Name { get; }

        #endregion
        public PinData(string name)
        {
            // Null, empty and whitespace-only names throw an ArgumentException, so every instance
            // has a usable Name.
            if (String.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException($"{nameof(name)} is null, empty or consists only of white-space.", nameof(name));
            }

            Name = name;
        }
    }
}
