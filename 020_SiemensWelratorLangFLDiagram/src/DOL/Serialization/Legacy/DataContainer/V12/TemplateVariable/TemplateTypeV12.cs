/*
 * Template entry holding an ISplSwType and an Auto flag, both passed with its name to
 * AddTemplateType.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.TemplateVariable
{
   class TemplateTypeV12 : BaseTemplateV12
   {
      public ISplSwType Type { get; set; }

      public bool Auto { get; set; }
   }
}
