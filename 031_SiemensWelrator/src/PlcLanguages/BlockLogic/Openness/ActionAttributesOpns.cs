namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
  using System;
  using System.Collections.Generic;
  using System.Xml;
  using Siemens.Automation.Basics;
  using Siemens.Automation.CommonServices;

  /// <summary>
  ///  represents Attributes of Action in SFC
  /// </summary>
  /// <seealso cref="Siemens.Welrator.PlcLanguages.BlockLogic.Openness.GeneralAttributesOpns" />
  public class ActionAttributesOpns : GeneralAttributesOpns
  {
    /// <summary>
    ///  Gets or sets the event.
    /// </summary>
    public string Event { get; set; }

    /// <summary>
    ///  Gets a value indicating whether the event is defined.
    /// </summary>
    public bool IsEventDefined => !string.IsNullOrEmpty(this.Event);

    /// <summary>
    ///  Gets or sets the interlock.
    /// </summary>
    public bool Interlock { get; set; }

    /// <summary>
    ///  Gets or sets a value indicating whether the interlock is defined.
    /// </summary>
    public bool IsInterlockDefined { get; set; }

    /// <summary>
    ///  Gets or sets the qualifier.
    /// </summary>
    public string Qualifier { get; set; }

    /// <summary>
    ///  Gets a value indicating whether the qualifier is defined.
    /// </summary>
    public bool IsQualifierDefined => !string.IsNullOrEmpty(this.Qualifier);

    /// <summary>
    ///  Gets a value indicating whether this ActionAttributesOpns instance is empty.
    /// </summary>
    public bool IsEmpty => !this.IsQualifierDefined && !this.IsEventDefined && !this.IsInterlockDefined;

    /// <summary>
    /// Initializes a new instance of the <see cref="ActionAttributesOpns"/> class.
    /// </summary>
    public ActionAttributesOpns() => this.Clear();

    /// <summary>
    /// Initializes a new instance of the <see cref="ActionAttributesOpns"/> class.
    /// </summary>
    /// <param name="xmlReader">The XML reader.</param>
    /// <param name="parentUId">The parent u identifier.</param>
    public ActionAttributesOpns(XmlReader xmlReader, string parentUId)
      : this()
    {
      this.Import(xmlReader, parentUId);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ActionAttributesOpns"/> class.
    /// </summary>
    /// <param name="opns">The option.</param>
    /// <exception cref="ArgumentNullException">opns</exception>
    public ActionAttributesOpns(ActionAttributesOpns opns)
      : this()
    {
      if (opns == null)
        throw new ArgumentNullException(nameof (opns));
      this.IsUIdDefined = opns.IsUIdDefined;
      this.UId = opns.UId;
      this.Event = opns.Event;
      this.Interlock = opns.Interlock;
      this.IsInterlockDefined = opns.IsInterlockDefined;
      this.Qualifier = opns.Qualifier;
    }

    /// <summary>
    /// Fills the specified event.
    /// </summary>
    /// <param name="evnt">The event.</param>
    /// <param name="interlock">The interlock.</param>
    /// <param name="qualifier">The qualifier.</param>
    /// <returns></returns>
    public static ActionAttributesOpns Fill(string evnt = null, bool? interlock = null, string qualifier = null)
    {
      ActionAttributesOpns actionAttributesOpns = new ActionAttributesOpns();
      if (!string.IsNullOrEmpty(evnt))
        actionAttributesOpns.Event = evnt;
      // The assignment inside the condition means a false value leaves the interlock undefined;
      // only true is recorded. For example, Fill(interlock: false) gives an empty attribute set.
      if (interlock.HasValue && (actionAttributesOpns.IsInterlockDefined = interlock.Value))
        actionAttributesOpns.Interlock = interlock.Value;
      if (!string.IsNullOrEmpty(qualifier))
        actionAttributesOpns.Qualifier = qualifier;
      return actionAttributesOpns;
    }

    /// <summary>
    /// Clears all data of this <see cref="ActionAttributesOpns" /> instance.
    /// </summary>
    public void Clear()
    {
      // Event and qualifier are reset to empty strings, not null, so the IsDefined checks treat
      // them as absent.
      this.IsUIdDefined = false;
      this.UId = 0;
      this.Event = string.Empty;
      this.Interlock = false;
      this.IsInterlockDefined = false;
      this.Qualifier = string.Empty;
    }

    /// <summary>
    /// Imports the specified XML reader.
    /// </summary>
    /// <param name="xmlReader">The XML reader.</param>
    /// <param name="parentUId">The parent u identifier.</param>
    /// <exception cref="ArgumentNullException">xmlReader</exception>
    /// <exception cref="UserException">
    /// </exception>
    public override void Import(XmlReader xmlReader, string parentUId)
    {
      if (xmlReader == null)
        throw new ArgumentNullException(nameof (xmlReader));
      // A missing attribute becomes an empty string, which counts as not defined.
      this.Event = xmlReader.GetAttribute("Event") ?? string.Empty;
      this.Qualifier = xmlReader.GetAttribute("Qualifier") ?? string.Empty;
      string attribute = xmlReader.GetAttribute("Interlock");
      // A missing or empty Interlock leaves it undefined; the value is not an error.
      if (string.IsNullOrEmpty(attribute))
        return;
      bool result;
      // Parsed with bool.TryParse, so "true" and "False" are accepted in any case, but "1" is not
      // and raises user feedback.
      if (!bool.TryParse(attribute, out result))
        throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongType", new List<MultilingualText>()
        {
          (MultilingualText) "Interlock",
          (MultilingualText) "Bool",
          (MultilingualText) attribute,
          (MultilingualText) parentUId
        }.ToArray());
      this.Interlock = result;
      this.IsInterlockDefined = true;
    }

    /// <summary>
    /// Exports the specified XML writer.
    /// </summary>
    /// <param name="xmlWriter">The XML writer.</param>
    /// <param name="flags">The flags.</param>
    /// <exception cref="ArgumentNullException">xmlWriter</exception>
    public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
    {
      if (xmlWriter == null)
        throw new ArgumentNullException(nameof (xmlWriter));
      if (this.IsEventDefined)
        xmlWriter.WriteAttributeString("Event", this.Event);
      if (this.IsInterlockDefined)
        xmlWriter.WriteAttributeString("Interlock", this.Interlock.ToString().ToLowerInvariant());
      if (!this.IsQualifierDefined)
        return;
      xmlWriter.WriteAttributeString("Qualifier", this.Qualifier);
    }

    /// <summary>
    /// Determines whether the specified object is equal to this instance.
    /// </summary>
    /// <param name="obj">The object to compare with this instance.</param>
    /// <param name="isImport">if set to <c>true</c> [is import].</param>
    /// <returns></returns>
    public override bool Equals(object obj, bool isImport)
    {
      // A wrong type or null returns false. The isImport argument does not affect
      // the comparison.
      ActionAttributesOpns attributesOpns = obj as ActionAttributesOpns;
      if (attributesOpns == null)
        return false;
      int sameUIdDefined = this.IsUIdDefined == attributesOpns.IsUIdDefined ? 1 : 0;
      int sameUId = this.UId == attributesOpns.UId ? 1 : 0;
      string event1 = this.Event;
      string event2 = attributesOpns.Event;
      int sameEvent = event1 == event2 ? 1 : 0;
      int sameInterlock = this.Interlock == attributesOpns.Interlock ? 1 : 0;
      int sameIsEmpty = this.IsEmpty == attributesOpns.IsEmpty ? 1 : 0;
      int sameEventDefined = this.IsEventDefined == attributesOpns.IsEventDefined ? 1 : 0;
      int sameInterlockDefined = this.IsInterlockDefined == attributesOpns.IsInterlockDefined ? 1 : 0;
      int sameQualifierDefined = this.IsQualifierDefined == attributesOpns.IsQualifierDefined ? 1 : 0;
      string qualifier1 = this.Qualifier;
      string qualifier2 = attributesOpns.Qualifier;
      int sameQualifier = qualifier1 == qualifier2 ? 1 : 0;
      // Non-short-circuit AND over all the field comparisons, so all must match. The derived flags
      // such as IsEmpty are covered by the string and flag fields but are checked anyway.
      return (sameUIdDefined & sameUId & sameEvent & sameInterlock & sameIsEmpty & sameEventDefined & sameInterlockDefined & sameQualifierDefined & sameQualifier) != 0;
    }

    /// <summary>
    /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
    /// </summary>
    /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
    /// <returns>
    ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
    /// </returns>
    public override bool Equals(object obj) => this.Equals(obj, false);

    /// <summary>
    /// Gets the hash code.
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode() => base.GetHashCode();

    /// <summary>
    /// Clones this ActionAttributesOpns instance.
    /// </summary>
    /// <returns></returns>
    public override object Clone() => (object) new ActionAttributesOpns(this);
  }
}
