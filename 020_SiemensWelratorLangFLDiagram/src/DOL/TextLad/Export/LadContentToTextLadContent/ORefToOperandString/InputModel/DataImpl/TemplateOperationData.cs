/*
 * Read-only view of a serialized template operation that forwards Name and Operation to it on each
 * access, so changes to the wrapped object show through; the constructor throws
 * ArgumentNullException for a null container.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataImpl
{
	internal class TemplateOperationData : ITemplateOperationData
	{
        private TemplateOperationCurrent TemplateOperationCurrent { get; }

        public string Name => TemplateOperationCurrent.Name;

        public string Operation => TemplateOperationCurrent.Operation;

        public TemplateOperationData(TemplateOperationCurrent templateOperationCurrent)
        {
            this.TemplateOperationCurrent = templateOperationCurrent ?? throw new ArgumentNullException(nameof(templateOperationCurrent));
        }
    }
}
