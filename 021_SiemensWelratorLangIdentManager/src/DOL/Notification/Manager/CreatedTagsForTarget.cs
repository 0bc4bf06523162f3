using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
  /// <summary>
  /// Collects created tag objects without duplicates, in the order they were first added.
  /// </summary>
  internal class CreatedTagsForTarget
  {
    #region data fields
    /// <summary>
    /// list for relevant created tags
    /// </summary>
    private readonly Siemens.Automation.Basics.Collections.Generic.PEList<ICoreObject> m_CreatedTags;

    #endregion

    #region ctor

    public CreatedTagsForTarget()
    {
      m_CreatedTags = new Siemens.Automation.Basics.Collections.Generic.PEList<ICoreObject>();
    }

    #endregion

    #region public method

    /// <summary>
    /// Adds given tag to the list of created tags
    /// </summary>
    public void AddCreatedTag(ICoreObject tag)
    {
      // The Contains check makes adding the same tag twice harmless, so the list stays free of
      // duplicates.
      if (!m_CreatedTags.Contains(tag))
      {
        m_CreatedTags.Add(tag);
      }
    }

    /// <summary>
    /// Returns all tags addded to the list of created tags
    /// </summary>
    public IList<ICoreObject> CreatedTags
    {
      get
      {
        // This returns the live internal list, not a copy. Later calls to AddCreatedTag show up
        // through it.
        return m_CreatedTags;
      }
    }

    #endregion


  }
}
