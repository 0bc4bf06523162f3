/*
 * Reads component descriptions from XML streams once, in the constructor, and answers queries for
 * the descriptions that apply to one programming language and one context. Each stream is scanned
 * for Components elements, and each Component element inside becomes one immutable description
 * built from its attributes. Queries are routed through a ValueCache keyed by the language and
 * context pair, with GetComponentDescriptions as the function that computes the value for a key.
 * That function filters the full list and keeps the order in which descriptions were read.
 */
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Enumeration = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Enumeration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Components
{
  public sealed class ComponentDescriptionProvider : IComponentDescriptionProvider
  {
    /// <summary>
    /// Keyed by Tuple, which compares its items structurally, so two requests with the same
    /// language and an equal context string use the same key.
    /// </summary>
    private readonly ValueCache<Tuple<ProgrammingLanguage, string>, IList<IComponentDescription>> m_ComponentDescriptionsCache;
    private readonly IList<ComponentDescriptionProvider.ComponentDescription> m_ComponentDescriptions;

    public ComponentDescriptionProvider(IEnumerable<Stream> xmlStreams)
    {
      if (xmlStreams == null)
        throw new ArgumentNullException(nameof (xmlStreams));
      // The value function reads m_ComponentDescriptions, which is assigned a few lines later, so
      // it is only meaningful once the constructor has returned.
      this.m_ComponentDescriptionsCache = new ValueCache<Tuple<ProgrammingLanguage, string>, IList<IComponentDescription>>(new Func<Tuple<ProgrammingLanguage, string>, IList<IComponentDescription>>(this.GetComponentDescriptions));
      List<ComponentDescriptionProvider.ComponentDescription> componentDescriptions = new List<ComponentDescriptionProvider.ComponentDescription>();
      // Streams are read in sequence and descriptions are appended in stream and document order.
      // Nothing removes duplicates, even though Equals treats descriptions with the same Name and
      // Factory as equal.
      foreach (Stream xmlStream in xmlStreams)
        ComponentDescriptionProvider.ReadXml(xmlStream, componentDescriptions);
      this.m_ComponentDescriptions = (IList<ComponentDescriptionProvider.ComponentDescription>) componentDescriptions;
    }

    IList<IComponentDescription> IComponentDescriptionProvider.GetComponentDescriptions(
      ProgrammingLanguage language,
      string context)
    {
      Tuple<ProgrammingLanguage, string> key = new Tuple<ProgrammingLanguage, string>(language, context);
      return this.m_ComponentDescriptionsCache.Get(key);
    }

    private static void ReadXml(
      Stream stream,
      ICollection<ComponentDescriptionProvider.ComponentDescription> componentDescriptions)
    {
      XmlTextReader xmlTextReader = SecureXmlTextReader.Create(stream);
      // Whitespace nodes are skipped, so Read only stops on elements and other significant nodes.
      xmlTextReader.WhitespaceHandling = WhitespaceHandling.None;
      while (xmlTextReader.Read())
      {
        if (xmlTextReader.IsStartElement("Components"))
          ComponentDescriptionProvider.ReadComponentDescriptions(xmlTextReader.ReadSubtree(), componentDescriptions);
      }
      xmlTextReader.Close();
    }

    private static void ReadComponentDescriptions(
      XmlReader reader,
      ICollection<ComponentDescriptionProvider.ComponentDescription> componentDescriptions)
    {
      // Positions the subtree reader on the Components element itself, so the Read loop below
      // walks its descendants.
      reader.MoveToContent();
      while (reader.Read())
      {
        if (reader.IsStartElement() && reader.Name == "Component")
          ComponentDescriptionProvider.ReadComponentDescription(reader.ReadSubtree(), componentDescriptions);
      }
    }

    private static void ReadComponentDescription(
      XmlReader reader,
      ICollection<ComponentDescriptionProvider.ComponentDescription> componentDescriptions)
    {
      // Only attributes are read. The Component element's content is never examined.
      reader.MoveToContent();
      string attribute1 = reader.GetAttribute("Type");
      ComponentType type = Enumeration.Parse<ComponentType>(attribute1);
      string attribute2 = reader.GetAttribute("Name");
      string attribute3 = reader.GetAttribute("Factory");
      string attribute4 = reader.GetAttribute("Order");
      // The Languages and Contexts attributes must be present, because both parsers call Split on
      // the string without a null check.
      IList<ProgrammingLanguage> languages = ComponentDescriptionProvider.ParseLanguages(reader.GetAttribute("Languages"));
      IList<string> contexts = ComponentDescriptionProvider.ParseContexts(reader.GetAttribute("Contexts"));
      string attribute5 = reader.GetAttribute("DelayedCreation");
      // A missing attribute means false. Otherwise bool.Parse accepts "true" or "false" in any
      // letter case and throws FormatException for anything else.
      bool delayedCreation = attribute5 != null ? bool.Parse(attribute5) : false;
      // A missing attribute becomes an empty string before TryParse. TryParse's boolean result is
      // not checked.
      string str = reader.GetAttribute("PreCreation") ?? string.Empty;
      Enumeration.TryParse<PreCreation>(str, out PreCreation preCreation, PreCreation.NoPreCreation);
      componentDescriptions.Add(new ComponentDescriptionProvider.ComponentDescription(attribute2, attribute3, type, attribute4, languages, contexts, delayedCreation, preCreation));
    }

    private static IList<ProgrammingLanguage> ParseLanguages(string languagesString)
    {
      // Splits on single spaces, so "LAD FBD" gives two languages, while a doubled space produces
      // an empty token that Enumeration.Parse must handle.
      return languagesString.Split(' ').Select(languageString => new
      {
        languageString = languageString,
        language = Enumeration.Parse<ProgrammingLanguage>(languageString)
      }).Select(x => x.language).ToArray<ProgrammingLanguage>();
    }

    private static IList<string> ParseContexts(string contextsString)
    {
      // The tokens are kept as they are. Later matching is an exact, case-sensitive string
      // comparison, so "A  B" yields "A", an empty string and "B".
      return contextsString.Split(' ').Select(contextString => contextString).ToArray<string>();
    }

    private IList<IComponentDescription> GetComponentDescriptions(
      Tuple<ProgrammingLanguage, string> languageAndContext)
    {
      // A description qualifies only if its Languages contain the requested language and its
      // Contexts contain the requested context string. The matches are copied into a new array.
      return this.m_ComponentDescriptions.Where<ComponentDescriptionProvider.ComponentDescription>(componentDescription => componentDescription.Languages.Contains<ProgrammingLanguage>(languageAndContext.Item1)).Where<ComponentDescriptionProvider.ComponentDescription>(componentDescription => componentDescription.Contexts.Contains<string>(languageAndContext.Item2)).Select<ComponentDescriptionProvider.ComponentDescription, IComponentDescription>(componentDescription => (IComponentDescription) componentDescription).ToArray<IComponentDescription>();
    }

    /// <summary>
    /// Equality compares only Name and Factory with ordinal string equality. Type, Order,
    /// languages, contexts and creation flags are ignored. Comparing with an IComponentDescription
    /// of another class always gives false.
    /// </summary>
    private class ComponentDescription : IComponentDescription, IEquatable<IComponentDescription>, IEquatable<ComponentDescriptionProvider.ComponentDescription>
    {
      private readonly IList<ProgrammingLanguage> m_Languages;
      private readonly IList<string> m_Contexts;
      private readonly bool m_DelayedCreation;
      private readonly PreCreation m_PreCreation;

      public ComponentDescription(
        string name,
        string factory,
        ComponentType type,
        string order,
        IList<ProgrammingLanguage> languages,
        IList<string> contexts,
        bool delayedCreation,
        PreCreation preCreation)
      {
        this.Name = name;
        this.Factory = factory;
        this.Type = type;
        this.Order = order;
        this.m_Languages = languages;
        this.m_Contexts = contexts;
        this.m_DelayedCreation = delayedCreation;
        this.m_PreCreation = preCreation;
      }

      public string Name { get; }

      public string Factory { get; }

      public ComponentType Type { get; }

      public string Order { get; }

      public IList<ProgrammingLanguage> Languages => this.m_Languages;

      public IList<string> Contexts => this.m_Contexts;

      public bool DelayedCreation => this.m_DelayedCreation;

      public PreCreation PreCreation => this.m_PreCreation;

      public bool Equals(ComponentDescriptionProvider.ComponentDescription other)
      {
        return other != null && !(other.Name != this.Name) && !(other.Factory != this.Factory);
      }

      public bool Equals(IComponentDescription other)
      {
        return this.Equals(other as ComponentDescriptionProvider.ComponentDescription);
      }
    }
  }
}
