/*
 * Declares a family of parts. It exposes its FamilyType, template parameter information, the pins
 * that depend on a target type and an internal family. TryGetTemplateAssociatedWithPin follows the
 * try pattern: it returns false when no template applies and gives back the name through an out
 * parameter.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal interface IFLDFamily
    {
        FamilyType Type { get;}

        IFamilyTemplateInfo[] TemplateParameterInfo { get; }

        IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance> GetPins(TargetType targetType);

        bool TryGetTemplateAssociatedWithPin(TemplateType type, IFLDPartConnectionInternalUId pid, out string templateName);

        bool HasTemplate(TemplateType type, string templateName);

        IFLDInternalFamily FLDInternalFamily { get; }
    }
}
