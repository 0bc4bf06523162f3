/*
 * Base for the template entries, giving each one a Name that PartDataV12.CopyTo passes to the
 * serializer.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.TemplateVariable
{
    class BaseTemplateV12
    {
        public string Name { get; set; }
    }
}
