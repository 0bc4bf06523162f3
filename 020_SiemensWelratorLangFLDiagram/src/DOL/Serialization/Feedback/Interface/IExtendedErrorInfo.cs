/*
 * Optional details for a logged error: UIds of the wire, part, reference or label involved, a
 * connection name, the XML node, attribute and position, template data and an ident factory
 * result. Nullable members let any detail be absent.
 */
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface
{
    interface IExtendedErrorInfo
    {
        int? WireUId { get; }
        int? PartUId { get; }
        int? ReferenceUId { get; }
        int? LabelUId { get; }
        string ConnectionName { get; }
        int? RefId { get; }
        string XMLNode { get; }
        string XMLAttribute { get; }
        int? LineNumber { get; }
        int? LinePosition { get; }
        string TemplateName { get; }
        TemplateType? TemplateType { get; }
        IIdentFactoryResult IdentFactoryResult { get; }
    }
}
