/*
 * Holds a pin name; the constructor throws ArgumentException for a null, empty or white-space-only
 * name, so Name always has at least one non-white-space character.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataImpl
{
    internal class PinData : IPinData
    {
        public string Name { get; }

        public PinData(string name)
        {
            if(string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException($"{nameof(name)} is null, empty or consists only of white-space.", nameof(name));
            }

            this.Name = name;
        }
    }
}
