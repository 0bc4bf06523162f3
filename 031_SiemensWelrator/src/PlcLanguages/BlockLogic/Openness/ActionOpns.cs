namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Xml;
  using Siemens.Automation.Basics;
  using Siemens.Automation.CommonServices;
  using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
  using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;

  /// <summary>
  ///  represents Action in SFC block
  /// </summary>
  /// <seealso cref="Siemens.Welrator.PlcLanguages.BlockLogic.Openness.GeneralOpns" />
  public class ActionOpns : GeneralOpns
  {
    /// <summary>
    ///  Gets or sets the access token comment list.
    /// </summary>
    public IList<AccessTokenCommentOpns> AccessTokenCommentList { get; set; }

    /// <summary>
    ///  Gets a value indicating whether this ActionOpns instance is empty.
    /// </summary>
    public bool IsEmpty
    {
      // An action is empty when it has no event, qualifier or interlock and the token list is null
      // or empty.
      get
      {
        return ((ActionAttributesOpns) this.Attributes).IsEmpty && (this.AccessTokenCommentList == null || this.AccessTokenCommentList.Count == 0);
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ActionOpns"/> class.
    /// </summary>
    public ActionOpns() => this.Clear();

    /// <summary>
    /// Initializes a new instance of the <see cref="ActionOpns"/> class.
    /// </summary>
    /// <param name="xmlReader">The XML reader.</param>
    /// <param name="language">The language.</param>
    /// <param name="parentUId">The parent u identifier.</param>
    public ActionOpns(XmlReader xmlReader, ProgrammingLanguage language, string parentUId)
    {
      if (xmlReader == null)
        throw new ArgumentNullException(nameof (xmlReader));
      this.Import(xmlReader, language, parentUId);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ActionOpns"/> class.
    /// </summary>
    /// <param name="opns">The option.</param>
    /// <exception cref="ArgumentNullException">opns</exception>
    public ActionOpns(ActionOpns opns)
      : this()
    {
      if (opns == null)
        throw new ArgumentNullException(nameof (opns));
      // Deep copy: the attributes and each token/comment entry are cloned, and the copy always
      // gets a list, even when the source list is null.
      this.Attributes = (GeneralAttributesOpns) (ActionAttributesOpns) opns.Attributes.Clone();
      this.AccessTokenCommentList = (IList<AccessTokenCommentOpns>) new List<AccessTokenCommentOpns>();
      if (opns.AccessTokenCommentList != null)
      {
        foreach (AccessTokenCommentOpns commentOpns in (IEnumerable<AccessTokenCommentOpns>) opns.AccessTokenCommentList)
          this.AccessTokenCommentList.Add((AccessTokenCommentOpns) commentOpns.Clone());
      }
      this.Language = opns.Language;
    }

    /// <summary>
    /// Fills the specified action.
    /// </summary>
    /// <param name="action">The action.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException">action</exception>
    public static ActionOpns Fill(IAction action)
    {
      if (action == null)
        throw new ArgumentNullException(nameof (action));
      // Tokens are built from their text only, with both numeric arguments set to 0; null tokens
      // give a null list rather than an empty one.
      return new ActionOpns()
      {
        Attributes = ActionAttributesOpns.Fill(action.Event, new bool?(action.Interlock), action.Qualifier),
        AccessTokenCommentList = action.Tokens == null ? (IList<AccessTokenCommentOpns>) null : (IList<AccessTokenCommentOpns>) action.Tokens.Select<IToken, AccessTokenCommentOpns>((Func<IToken, AccessTokenCommentOpns>) (t => AccessTokenCommentOpns.Fill(TokenOpns.Fill(t.Text, 0, 0)))).ToList<AccessTokenCommentOpns>()
      };
    }

    private static void Import(
      ActionOpns action,
      XmlReader xmlReader,
      ProgrammingLanguage language,
      string parentUId)
    {
      if (action == null)
        throw new ArgumentNullException(nameof (action));
      if (xmlReader == null)
        throw new ArgumentNullException(nameof (xmlReader));
      // Attribute errors and child errors are reported with the action's UId when it has one.
      action.Attributes = (GeneralAttributesOpns) new ActionAttributesOpns(xmlReader, parentUId);
      if (action.Attributes.IsUIdDefined)
        parentUId = action.Attributes.UId.ToString();
      bool childConsumed = false;
      // After a child is consumed through Skip the reader already sits on the next node, so Read
      // is skipped for that iteration.
      while (childConsumed || xmlReader.Read())
      {
        childConsumed = false;
        XmlReader xmlReader1 = (XmlReader) null;
        // Only start elements are checked; text, whitespace and end tags are passed over.
        if (xmlReader.IsStartElement())
        {
          switch (xmlReader.Name)
          {
            case "Token":
            case "Comment":
            case "LineComment":
            case "Access":
              xmlReader1 = xmlReader.ReadSubtree();
              xmlReader1.MoveToContent();
              AccessTokenCommentOpns accessTokenCommentOpns = AccessTokenCommentOpns.Import(xmlReader1, parentUId, language);
              if (action.AccessTokenCommentList == null)
                action.AccessTokenCommentList = (IList<AccessTokenCommentOpns>) new List<AccessTokenCommentOpns>();
              action.AccessTokenCommentList.Add(accessTokenCommentOpns);
              xmlReader.Skip();
              childConsumed = true;
              break;
          }
          // Any child element other than token, comment, line comment or access is rejected.
          if (!childConsumed)
            throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", new MultilingualText[2]
            {
              (MultilingualText) xmlReader.Name,
              (MultilingualText) parentUId
            });
        }
      }
    }

    private static void Export(XmlWriter writer, CompileUnitExportFlags flags, ActionOpns action)
    {
      if (writer == null)
        throw new ArgumentNullException(nameof (writer));
      if (action == null)
        throw new ArgumentNullException(nameof (action));
      writer.WriteStartElement("Action");
      action.Attributes.Export(writer, flags);
      // A null list writes no children, so the result is the same as for an empty list.
      if (action.AccessTokenCommentList != null)
      {
        foreach (AccessTokenCommentOpns accessTokenComment in (IEnumerable<AccessTokenCommentOpns>) action.AccessTokenCommentList)
          AccessTokenCommentOpns.Export(writer, flags, accessTokenComment, action.Language);
      }
      writer.WriteEndElement();
    }

    /// <summary>
    /// Imports the action option.
    /// </summary>
    /// <param name="xmlReader">The XML reader.</param>
    /// <param name="language">The language.</param>
    /// <param name="parentUId">The parent u identifier.</param>
    /// <param name="extraParams">The extra parameters.</param>
    /// <exception cref="ArgumentNullException">xmlReader</exception>
    public override void Import(
      XmlReader xmlReader,
      ProgrammingLanguage language = ProgrammingLanguage.UNDEFINED,
      string parentUId = "",
      object extraParams = null)
    {
      if (xmlReader == null)
        throw new ArgumentNullException(nameof (xmlReader));
      ActionOpns.Import(this, xmlReader, language, parentUId);
    }

    /// <summary>
    /// Exports the action a specified option.
    /// </summary>
    /// <param name="xmlWriter">The XML writer.</param>
    /// <param name="flags">The flags.</param>
    /// <exception cref="ArgumentNullException">xmlWriter</exception>
    public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
    {
      if (xmlWriter == null)
        throw new ArgumentNullException(nameof (xmlWriter));
      ActionOpns.Export(xmlWriter, flags, this);
    }

    /// <summary>
    /// Clears all data of this ActionOpns instance.
    /// </summary>
    public override void Clear()
    {
      this.Attributes = (GeneralAttributesOpns) new ActionAttributesOpns();
      this.AccessTokenCommentList = (IList<AccessTokenCommentOpns>) null;
      this.Language = ProgrammingLanguage.UNDEFINED;
    }

    /// <summary>
    /// Determines whether the specified object is equal to this instance.
    /// </summary>
    /// <param name="obj">The object to compare with this instance.</param>
    /// <param name="isImport">if set to <c>true</c> [is import].</param>
    /// <returns></returns>
    public override bool Equals(object obj, bool isImport)
    {
      // A non-ActionOpns argument returns false. The isImport argument is not passed on.
      ActionOpns other = obj as ActionOpns;
      return other != null && base.Equals(obj) && OpnsStaticHelper2.AreObjectsEquals<IList<AccessTokenCommentOpns>>(this.AccessTokenCommentList, other.AccessTokenCommentList);
    }

    /// <summary>
    /// Clones this actionOpns instance.
    /// </summary>
    /// <returns></returns>
    public override object Clone() => (object) new ActionOpns(this);
  }
}
