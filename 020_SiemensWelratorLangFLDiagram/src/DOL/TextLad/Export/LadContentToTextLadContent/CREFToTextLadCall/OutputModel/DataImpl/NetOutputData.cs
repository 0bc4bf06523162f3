/*
 * Plain settable container for one network's output: parts, wires, references, an optional label
 * reference and the language. None of the lists is initialized, so each stays null until a
 * producer assigns it.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataImpl
{
    internal class NetOutputData : INetUserBlockCallOutputData
    {
        public IList<IPartUserBlockCallBaseOutputData> Parts { get; set; }

        public IList<IWireUserBlockCallOutputData> Wires { get; set; }

        public IList<IReferenceUserBlockCallOutputData> References { get; set; }

        public IReferenceUserBlockCallOutputData NetworkLabel { get; set; }
        
        public ProgrammingLanguage ProgrammingLanguage { get; set; }
    }
}
