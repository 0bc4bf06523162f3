/*
 * Loads editor starter definitions from XML streams once, in the constructor, and answers which of
 * them apply to a given block type and programming language. Reader scans each stream for
 * EditorStarter elements and turns their attributes into EditorStarterMeta objects. It throws
 * XmlException with position information when a required attribute is missing or a value cannot be
 * parsed. Matcher ranks every definition against the query and keeps only those at the best rank,
 * refusing two of that rank with the same priority. Results are cached per type and language pair,
 * so matching runs once for each pair that succeeds.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics.Xml;
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities;
using Enumeration = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Enumeration;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
  /// <summary>
  /// This class reads from a set of given XML streams which contain all Editor Starter Metas definitions
  /// for the HLL.
  /// </summary>
  internal class EditorStarterMetaProvider : IEditorStarterMetaProvider
  {
    /// <summary>
    /// All definitions in the order they were read, stream by stream. The list is filled only in
    /// the constructor.
    /// </summary>
    private readonly IList<IEditorStarterMeta> m_EditorStarterMetas;

    /// <summary>
    /// Match results keyed by type and language pair. Tuple compares its items, so equal pairs hit
    /// the same entry.
    /// </summary>
    private readonly Dictionary<Tuple<BlockClass, ProgrammingLanguage>, IEnumerable<IEditorStarterMeta>> m_BlockTypeAndLanguageToEditorStarterMetas =
      new Dictionary<Tuple<BlockClass, ProgrammingLanguage>, IEnumerable<IEditorStarterMeta>>();

    public EditorStarterMetaProvider(IEnumerable<Stream> xmlStreams)
    {
      if (xmlStreams == null)
      {
        throw new ArgumentNullException("xmlStreams");
      }

      Reader reader = new Reader();
      m_EditorStarterMetas = reader.CreateEditorStarterMetas(xmlStreams);
    }

    IEnumerable<IEditorStarterMeta> IEditorStarterMetaProvider.GetMatchingEditorStarterMetas(BlockClass blockType,
                                                                                             ProgrammingLanguage blockLanguage)
    {
      Tuple<BlockClass, ProgrammingLanguage> blockTypeAndLanguage = new Tuple<BlockClass, ProgrammingLanguage>(blockType, blockLanguage);
      // When matching throws for ambiguity, nothing is stored, so every later call for that pair
      // rematches and throws again.
      if (!m_BlockTypeAndLanguageToEditorStarterMetas.ContainsKey(blockTypeAndLanguage))
      {
        Matcher matcher = new Matcher();
        m_BlockTypeAndLanguageToEditorStarterMetas[blockTypeAndLanguage] = matcher.GetMatchingEditorStarterMetas(m_EditorStarterMetas, blockType, blockLanguage);
      }
      return m_BlockTypeAndLanguageToEditorStarterMetas[blockTypeAndLanguage];
    }

    IEnumerable<IEditorStarterMeta> IEditorStarterMetaProvider.GetEditorStarterMetas()
    {
      return m_EditorStarterMetas;
    }

    #region MatchEditorStarterMetas - Nested class

    private sealed class Matcher
    {
      #region MatchQuality - Nested type

      /// <summary>
      /// Comparisons use declaration order: NoMatch is lowest and TypeAndLanguageMatch highest, and
      /// a language-only match outranks a type-only match. Reordering the members changes which
      /// definitions win.
      /// </summary>
      private enum MatchQuality
      {
        NoMatch,
        FallbackMatch,
        TypeMatch,
        LanguageMatch,
        TypeAndLanguageMatch
      }

      #endregion

      #region Match - Nested class

      /// <summary>
      /// Holds one quality level and the definitions found at it. A better quality replaces the
      /// whole object instead of clearing the list.
      /// </summary>
      private sealed class Match
      {
        private readonly MatchQuality m_Quality;
        private readonly List<IEditorStarterMeta> m_EditorStarterMetas = new List<IEditorStarterMeta>();

        public Match(MatchQuality quality)
        {
          m_Quality = quality;
        }

        public MatchQuality Quality
        {
          get
          {
            return m_Quality;
          }
        }

        public IList<IEditorStarterMeta> EditorStarterMetas
        {
          get
          {
            return m_EditorStarterMetas;
          }
        }
      }
      #endregion

      /// <summary>
      /// Walks the definitions once, keeping the best quality seen. Example: A is a fallback with
      /// priority 0, B and C match by type with priorities 0 and 1, and D matches by type with
      /// priority 1. A becomes the best, then B replaces it. C joins B because priority 1 is new,
      /// and D repeats priority 1, which marks the result ambiguous and leads to an exception. With
      /// no matching definition, the empty NoMatch list is returned.
      /// </summary>
      public IEnumerable<IEditorStarterMeta> GetMatchingEditorStarterMetas(IEnumerable<IEditorStarterMeta> editorStarterMetas,
                                                                           BlockClass blockType, ProgrammingLanguage blockLanguage)
      {
        Match bestMatch = new Match(MatchQuality.NoMatch);
        bool ambiguousMatch = false;
        foreach (IEditorStarterMeta editorStarterMeta in editorStarterMetas)
        {
          MatchQuality matchQuality = GetMatchQuality(editorStarterMeta, blockType, blockLanguage);

          if (matchQuality > bestMatch.Quality)
          {
            bestMatch = new Match(matchQuality);
            bestMatch.EditorStarterMetas.Add(editorStarterMeta);
            // A repeated priority only matters at the best level, so the flag is cleared whenever
            // a better quality appears.
            ambiguousMatch = false;
            continue;
          }

          // The NoMatch test keeps non-matching definitions out of the initial empty result.
          if (matchQuality != MatchQuality.NoMatch && matchQuality == bestMatch.Quality)
          {
            IEnumerable<int> esmIndices = bestMatch.EditorStarterMetas.Select(esm => esm.Priority);
            bool hasDistinctPriority = esmIndices.Contains(editorStarterMeta.Priority) == false;

            if (hasDistinctPriority)
            {
              bestMatch.EditorStarterMetas.Add(editorStarterMeta);
            }
            else
            {
              ambiguousMatch = true;
            }
          }
        }

        if (ambiguousMatch)
        {
          ThrowExceptionDueToAmbiguousMatch(blockType, blockLanguage);
        }

        return bestMatch.EditorStarterMetas;
      }

      /// <summary>
      /// A definition with neither list is a fallback for every query. One with both lists needs
      /// both to contain the queried values. One with only a type list, or only a language list,
      /// matches when that list holds the queried value. Example: types {X} with no languages,
      /// queried with X and any language, gives TypeMatch; types {X} with languages {L}, queried
      /// with X and M, gives NoMatch.
      /// </summary>
      private MatchQuality GetMatchQuality(IEditorStarterMeta editorStarterMeta, BlockClass blockType, ProgrammingLanguage blockLanguage)
      {
        if (editorStarterMeta.BlockTypes == null && editorStarterMeta.BlockLanguages == null)
        {
          return MatchQuality.FallbackMatch;
        }

        if (editorStarterMeta.BlockTypes != null && editorStarterMeta.BlockTypes.Contains(blockType))
        {
          if (editorStarterMeta.BlockLanguages != null)
          {
            if (editorStarterMeta.BlockLanguages.Contains(blockLanguage))
            {
              return MatchQuality.TypeAndLanguageMatch;
            }
          }
          else
          {
            return MatchQuality.TypeMatch;
          }
        }

        if (editorStarterMeta.BlockLanguages != null && editorStarterMeta.BlockLanguages.Contains(blockLanguage))
        {
          if (editorStarterMeta.BlockTypes != null)
          {
            if (editorStarterMeta.BlockTypes.Contains(blockType))
            {
              return MatchQuality.TypeAndLanguageMatch;
            }
          }
          else
          {
            return MatchQuality.LanguageMatch;
          }
        }

        return MatchQuality.NoMatch;
      }

      /// <summary>
      /// Always throws, so GetMatchingEditorStarterMetas never returns an ambiguous result.
      /// </summary>
      private void ThrowExceptionDueToAmbiguousMatch(BlockClass blockType, ProgrammingLanguage blockLanguage)
      {
        string message = string.Format("There are at least two editor starter metas that match the specified BlockType {0} " +
          "and BlockLanguage {1}. This is invalid and must be fixed in the editor starter meta.", blockType, blockLanguage);
        throw new InvalidOperationException(message);
      }
    }

    #endregion

    #region EditorStarterMetaProvider.Reader - Nested type

    private sealed class Reader
    {
      /// <summary>
      /// Definitions from all streams go into one list, in stream order and then document order,
      /// and repeated names are kept.
      /// </summary>
      public IList<IEditorStarterMeta> CreateEditorStarterMetas(IEnumerable<Stream> xmlStreams)
      {
        IList<IEditorStarterMeta> editorStarterMeta = new List<IEditorStarterMeta>();
        foreach (Stream xmlStream in xmlStreams)
        {
          ReadEditorStarterMetasFromStream(xmlStream, editorStarterMeta);
        }
        return editorStarterMeta;
      }

      #region Private methods

      /// <summary>
      /// After each Read, MoveToContent skips whitespace, and only start elements named
      /// EditorStarter, at any depth, are handled; every other node is passed over. The reader uses
      /// the settings from SecureXmlReaderSettings.
      /// </summary>
      void ReadEditorStarterMetasFromStream(Stream xmlStream, ICollection<IEditorStarterMeta> editorStarterMetas)
      {
        XmlReaderSettings settings = SecureXmlReaderSettings.CreateXmlReaderSettings();
        XmlReader xmlReader = XmlReader.Create(xmlStream, settings);
        while (xmlReader.Read())
        {
          xmlReader.MoveToContent();            // Skip all whitespaces
          if (xmlReader.IsStartElement("EditorStarter") == false)
          {
            continue;
          }

          ReadEditorStarterMetaFromXmlReader(xmlReader, editorStarterMetas);
        }
      }

      /// <summary>
      /// Only attributes of the current element are read. Name and ServiceId are required because
      /// ThrowXmlException never returns; Priority, Behavior, BlockTypes and BlockLanguages are
      /// optional.
      /// </summary>
      void ReadEditorStarterMetaFromXmlReader(XmlReader xmlReader, ICollection<IEditorStarterMeta> editorStarterMetas)
      {
        string name = xmlReader.GetAttribute("Name");
        if (name == null)
        {
          ThrowXmlException("The attribute EditorStarter/@Name is missing.", xmlReader);
        }

        string serviceId = xmlReader.GetAttribute("ServiceId");
        if (serviceId == null)
        {
          ThrowXmlException("The attribute EditorStarter/@ServiceId is missing.", xmlReader);
        }

        int priority = ReadPriority(xmlReader);
        EditorStarterBehavior behavior = ReadBehavior(xmlReader);
        IList<BlockClass> blockTypes = ReadBlockTypes(xmlReader);
        IList<ProgrammingLanguage> blockLanguages = ReadBlockLanguages(xmlReader);
        editorStarterMetas.Add(new EditorStarterMeta(name, priority, serviceId, behavior, blockTypes, blockLanguages));
      }

      private static int ReadPriority(XmlReader xmlReader)
      {
        // A missing Priority means 0. Example: Priority="5" gives 5, while Priority="high" raises
        // XmlException with the position prefix.
        string priorityAttribute = xmlReader.GetAttribute("Priority");
        if(priorityAttribute == null)
        {
          return 0;
        }

        int priority;
        if (int.TryParse(priorityAttribute, out priority) == false)
        {
          string message = string.Format("The string {0} cannot be converted to a valid integer.", priorityAttribute);
          ThrowXmlException(message, xmlReader);
        }

        return priority;
      }

      private static EditorStarterBehavior ReadBehavior(XmlReader xmlReader)
      {
        // A missing Behavior falls back to EditorStarterBehavior.EditorStarter.
        string behaviorAttribute = xmlReader.GetAttribute("Behavior");
        if(behaviorAttribute == null)
        {
          return EditorStarterBehavior.EditorStarter;
        }

        EditorStarterBehavior behavior;
        if (Enumeration.TryParse(behaviorAttribute, out behavior) == false)
        {
          string message = string.Format("The string {0} cannot be converted to a valid EditorStarterBehavior.", behaviorAttribute);
          ThrowXmlException(message, xmlReader);
        }

        return behavior;
      }

      /// <summary>
      /// Returns null rather than an empty list when the attribute is absent, because
      /// GetMatchQuality reads a null list as no language constraint. Values are separated by
      /// single spaces, and each must parse, or reading of the stream stops with XmlException.
      /// </summary>
      IList<ProgrammingLanguage> ReadBlockLanguages(XmlReader xmlReader)
      {
        string blockLanguages = xmlReader.GetAttribute("BlockLanguages");
        if (blockLanguages == null)
        {
          return null;
        }

        IList<ProgrammingLanguage> result = new List<ProgrammingLanguage>();
        string[] languages = blockLanguages.Split(' ');
        foreach (string language in languages)
        {
          ProgrammingLanguage programmingLanguage;
          if (Enumeration.TryParse(language, out programmingLanguage) == false)
          {
            string message = string.Format("The string {0} cannot be converted to a valid ProgrammingLanguage.", language);
            ThrowXmlException(message, xmlReader);
          }

          result.Add(programmingLanguage);
        }

        return result;
      }

      /// <summary>
      /// Follows the same scheme as the language list: space-separated BlockClass names, or null
      /// when the attribute is absent.
      /// </summary>
      IList<BlockClass> ReadBlockTypes(XmlReader xmlReader)
      {
        string blockTypesAttribute = xmlReader.GetAttribute("BlockTypes");
        if (blockTypesAttribute == null)
        {
          return null;
        }

        IList<BlockClass> result = new List<BlockClass>();
        string[] blockTypes = blockTypesAttribute.Split(' ');
        foreach (string blockType in blockTypes)
        {
          BlockClass blockClass;
          if (Enumeration.TryParse(blockType, out blockClass) == false)
          {
            string message = string.Format("The string {0} cannot be converted to a valid BlockType.", blockType);
            ThrowXmlException(message, xmlReader);
          }

          result.Add(blockClass);
        }

        return result;
      }

      /// <summary>
      /// Prefixes the message with line and position when the reader offers line information, then
      /// always throws.
      /// </summary>
      private static void ThrowXmlException(string message, XmlReader xmlReader)
      {
        StringBuilder exceptionMessage = new StringBuilder();
        IXmlLineInfo xmlLineInfo = xmlReader as IXmlLineInfo;
        if (xmlLineInfo != null && xmlLineInfo.HasLineInfo())
        {
          exceptionMessage.AppendFormat("[Line {0}, position {1}] ", xmlLineInfo.LineNumber, xmlLineInfo.LinePosition);
        }

        exceptionMessage.Append(message);

        throw new XmlException(exceptionMessage.ToString());
      }

      #endregion
    }
    #endregion
  }
}
