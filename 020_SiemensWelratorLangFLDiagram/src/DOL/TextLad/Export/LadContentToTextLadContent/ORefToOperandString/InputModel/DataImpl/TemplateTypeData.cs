/*
 * Read-only view of a serialized template type that forwards Type, Name and the Auto flag (exposed
 * as IsAuto) on each access, so changes show through; the constructor throws ArgumentNullException
 * for a null container.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataImpl
{
	internal class TemplateTypeData : ITemplateTypeData
	{
        private TemplateTypeCurrent TemplateTypeCurrent { get; }

        public ISplSwType Type => TemplateTypeCurrent.Type;

        public bool IsAuto => TemplateTypeCurrent.Auto;

        public string Name => TemplateTypeCurrent.Name;

        public TemplateTypeData(TemplateTypeCurrent templateTypeCurrent)
        {
            this.TemplateTypeCurrent = templateTypeCurrent ?? throw new ArgumentNullException(nameof(templateTypeCurrent));
        }
    }
}
