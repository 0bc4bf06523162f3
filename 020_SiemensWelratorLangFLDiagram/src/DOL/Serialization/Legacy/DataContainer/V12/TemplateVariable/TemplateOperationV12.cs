/*
 * Template entry with an operation string, sent with its name to AddTemplateOperation.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.TemplateVariable
{
   class TemplateOperationV12 : BaseTemplateV12
   {
      public string Operation { get; set; }
   }
}
