using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow
{
    /// <summary>
    /// Called when a textual reference (a reference by name, e.g. to a type of another block) is linked to the
    /// object it names again; returns whether the hook relinked it.
    /// </summary>
    public interface IRelinkTextualReferenceHook
    {
        bool OnRelinkTextualReference(ICoreObject tref, ICoreObject closingObject, ICoreObject linkedObject, RelationId linkingRelationId);
    }
}
