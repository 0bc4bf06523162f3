/*
 * Binds a template variable name to a type from the external type system, plus a flag marking the
 * type as automatic. All three values are immutable.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.SharedModel.DataImpl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;
    using Types.DOLExternal.TypeSystem;

    /// <inheritdoc cref="ITemplateBaseData"/>
    /// <inheritdoc cref="ITemplateTypeData"/>
    /// <summary>
    /// DTO <see cref="ITemplateTypeData"/>.
    /// </summary>
    internal class TemplateTypeData : ITemplateTypeData
    {
        /// <inheritdoc/>
        public string VariableName { get; }

        /// <inheritdoc/>
        public ISplSwType SplSwType { get; }

        /// <inheritdoc/>
        public bool IsAuto { get; }

        /// <inheritdoc/>
        public TemplateTypeData(string variableName, ISplSwType splSwType, bool isAuto)
        {
            this.VariableName = variableName;
            // The type object is stored by reference, so later changes to it are visible through
            // SplSwType.
            this.SplSwType = splSwType;
            // IsAuto is kept independently of SplSwType, so a true flag may accompany any type
            // reference, including null.
            this.IsAuto = isAuto;
        }
    }
}
