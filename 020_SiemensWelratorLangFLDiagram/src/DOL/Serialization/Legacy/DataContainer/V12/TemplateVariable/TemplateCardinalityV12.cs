/*
 * Template entry with an integer cardinality, sent with its name to AddTemplateCardinality.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.TemplateVariable
{
   class TemplateCardinalityV12 : BaseTemplateV12
   {
      public int Cardinality { get; set; }
   }
}
