/*
 * Pairs an equation text with a validity flag, which PartDataV12.CopyTo sends together.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.TemplateVariable
{
   class EquationContainerV12
   {
      public bool Valid { get; set; }

      public string Equation { get; set; }
   }
}
