/*
 * Tells core-object property page selections apart by comment as well. Two selections are equal
 * only when both are of this type with the same core object Id and the same comment id.
 */
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Impl
{
  internal class BRIVOBEXCoreObjectPropertyPageSelection : AbstractCoreObjectPropertyPageSelection
  {
    private readonly int m_CommentId;

    public BRIVOBEXCoreObjectPropertyPageSelection(ICoreObject coreObject, IProvideProjectTexts projectTextsProvider, int commentId)
      : base(coreObject, projectTextsProvider)
    {
      m_CommentId = commentId;
    }

    public override bool Equals(object obj)
    {
      var that = obj as BRIVOBEXCoreObjectPropertyPageSelection;

      if (that == null)
      {
        return false;
      }

      return that.m_CoreObject.Id == m_CoreObject.Id && that.m_CommentId == m_CommentId;
    }

    public override int GetHashCode()
    {
      unchecked
      {
        int hashCode = base.GetHashCode();

        // Multiplying by 397 before the XOR spreads the comment id over the base hash. For
        // example, a base hash of 1 and a comment id of 2 give 397 ^ 2 = 399.
        hashCode = (hashCode * 397) ^ m_CommentId;

        return hashCode;
      }
    }
  }
}
