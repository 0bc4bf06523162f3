/*
 * Small holders for a part's template data: a named base class extended with a cardinality, an
 * operation text, or a type plus an auto flag, together with an equation text and its validity
 * flag.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.TemplateVariable
{
    internal class BaseTemplateV14
    {
        public string Name { get; set; }
    }


    internal class EquationContainerV14
    {
        public bool Valid { get; set; }

        public string Equation { get; set; }
    }

    internal class TemplateCardinalityV14 : BaseTemplateV14
    {
        public int Cardinality { get; set; }
    }

    internal class TemplateOperationV14 : BaseTemplateV14
    {
        public string Operation { get; set; }
    }

    internal class TemplateTypeV14 : BaseTemplateV14
    {
        public ISplSwType Type { get; set; }
        public bool Auto { get; set; }
    }
}
