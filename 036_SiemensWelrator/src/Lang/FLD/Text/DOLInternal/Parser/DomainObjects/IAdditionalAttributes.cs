using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// What a part of a parsed text network carries besides its name: template values, negations, EN/ENO and its pragmas.
    /// </summary>
    public interface IAdditionalAttributes
    {
        bool DisableEno { get; }

        bool IsEnPinDisplayed { get; }

        bool IsEnoPinDisplayed { get; }

        IList<string> NegatedConnectionPinNames { get; }

        IList<ITemplateCardinality> TemplateCardinalities { get; }

        IList<ITemplateOperation> TemplateOperations { get; }

        IList<ITemplateType> TemplateTypes { get; }

        ITemplateEquation TemplateEquation { get; }

        /// <summary>The part's pragmas (e.g. its comment resource id) by name.</summary>
        IDictionary<string, string> CurrentPartPragma { get; }
    }
}
