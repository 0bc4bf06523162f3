/*
 * Immutable pair of a template variable name and its operation text, both of which must contain a
 * non-whitespace character.
 */
using System;
using System.Diagnostics;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.SharedModel.DataImpl
{
    /// <summary>
    /// Shows name and operation in debugger views without a ToString override.
    /// </summary>
    [DebuggerDisplay("Template Operation: {Name} - {Operation}")]
    internal class TemplateOperationData : ITemplateOperationData, ITemplateOperationOutput
    {
        #region Properties

        public string Name { get; }

        public string Operation { get; }

        #endregion

        #region Constructors & Overrides

        public TemplateOperationData(string name, string operation)
        {
            if (String.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException($"{nameof(name)} is null, empty or consists only of white-space.", nameof(name));
            }

            // The name is checked first, so when both values are blank the exception names only
            // the name parameter.
            if (String.IsNullOrWhiteSpace(operation))
            {
                throw new ArgumentException($"{nameof(operation)} is null, empty or consists only of white-space.", nameof(operation));
            }

            Name = name;
            Operation = operation;
        }

        #endregion
    }
}
