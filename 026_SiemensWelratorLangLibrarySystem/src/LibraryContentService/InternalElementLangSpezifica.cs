using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
  /// ***************************************************************************
  /// 
  /// <summary>
  /// Represents the sub-contents of a language-specific element in a library,
  /// i.e. a language-specific library element.
  /// </summary>
  /// 
  /// ***************************************************************************
  internal sealed class InternalElementLangSpezifica
  {
    /// <summary>
    /// Plain per-language record with no validation; every field may stay null except the help id,
    /// which has a default.
    /// </summary>
    private string m_Description;
    private string m_ToolTipResId;
    private List<string> m_EqualLangs;
    /// <summary>
    /// -1 is the value until a help id is assigned; a reader cannot tell an unset id from one
    /// explicitly set to -1.
    /// </summary>
    private int m_HelpId = -1;

    /// ***************************************************************************
    /// <summary>
    /// gets or sets the description of a language in a library.
    /// </summary>
    /// ***************************************************************************
    public string Description
    {
      get
      {
        return m_Description;
      }
      set
      {
        m_Description = value;
      }
    }


    /// ***************************************************************************
    /// <summary>
    /// gets or sets the tooltip of a language in a library.
    /// </summary>
    /// ***************************************************************************
    public string ToolTipResId
    {
      get
      {
        return m_ToolTipResId;
      }
      internal set
      {
        m_ToolTipResId = value;
      }
    }

    /// ***************************************************************************
    /// <summary>
    /// gets or sets the Language-IDs with the same DLC resources.
    /// </summary>
    /// ***************************************************************************
    public List<string> EqualLangs
    {
      // The list is handed out by reference, so callers that change it change this record's list.
      get { return m_EqualLangs; }
      internal set { m_EqualLangs = value; }
    }

    /// ***************************************************************************
    /// <summary>
    /// gets or sets the HelpId of a language in a library.
    /// </summary>
    /// ***************************************************************************
    public int HelpId
    {
      get
      {
        return m_HelpId;
      }
      set
      {
        m_HelpId = value;
      }
    }
  }
}
