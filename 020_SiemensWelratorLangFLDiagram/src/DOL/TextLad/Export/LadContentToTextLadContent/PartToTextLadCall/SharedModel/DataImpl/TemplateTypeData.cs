/*
 * Immutable record of a template variable name, its type and the isAuto flag, with the name and
 * type checked in the constructor.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.SharedModel.DataImpl
{
    internal class TemplateTypeData : ITemplateTypeData, ITemplateTypeOutput
    {
        #region Properties

        public ISplSwType Type { get; }

        public bool IsAuto { get; }

        public string Name { get; }

        #endregion

        #region Constructors & Overrides

        public TemplateTypeData(
            string name,
            ISplSwType type,
            bool isAuto)
        {
            if (String.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException($"{nameof(name)} is null, empty or consists only of white-space.", nameof(name));
            }

            // A null type throws ArgumentNullException, and because this runs after the name
            // check, a blank name is reported first.
            Type = type ?? throw new ArgumentNullException(nameof(type));

            Name = name;
            // isAuto carries no rule and is stored as given.
            IsAuto = isAuto;
        }

        #endregion
    }
}
