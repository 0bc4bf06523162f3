/*
 * Property page selection over one core object; construction is handled by the base class, and two
 * selections count as equal when their core objects have the same Id.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Impl
{
  internal sealed class CoreObjectPropertyPageSelection : AbstractCoreObjectPropertyPageSelection
  {
    public CoreObjectPropertyPageSelection(ICoreObject coreObject, IProvideProjectTexts projectTextsProvider) : base(coreObject, projectTextsProvider) {}

    public override bool Equals(object obj)
    {
      CoreObjectPropertyPageSelection other = obj as CoreObjectPropertyPageSelection;
      return other != null && m_CoreObject.Id == other.m_CoreObject.Id;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }
  }
}
