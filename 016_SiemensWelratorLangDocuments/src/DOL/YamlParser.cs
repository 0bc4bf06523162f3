using System;

using Siemens.Automation;
using Siemens.Welrator.Lang.Documents.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Documents.DOL
{
  /// <summary>
  /// Wrapper class for YamlDotNet for parsing YAML documents.
  /// </summary>
  internal class YamlParser : DlcBase, IYamlParser
  {
    /// <summary>
    /// The adapter instance is created once per wrapper and reused by both DeSerialize and
    /// Serialize.
    /// </summary>
    private readonly Automation.YamlDotNetAdapter.YamlParser m_YamlParser;

    /// <summary>
    /// Initializes a new instance of the <see cref="YamlParser"/> class.
    /// </summary>
    public YamlParser()
    {
      // The alias lookup returns every value unchanged, so aliases are passed through as written.
      Func<string, string> aliasLookup = static (value) => value;

      m_YamlParser = new Automation.YamlDotNetAdapter.YamlParser(aliasLookup);
    }

    /// <summary>
    /// Deserializes the given input using the YAML parser.
    /// </summary>
    /// <typeparam name="T">The type of the object.</typeparam>
    /// <param name="input">The YAML input to deserialize.</param>
    /// <returns>Deserialized object of type <typeparamref name="T"/>.</returns>
    /// <exception cref="ArgumentException">Input cannot be null or empty.</exception>

    public T DeSerialize<T>(string input)
    {
      // Whitespace-only input is rejected as well as null and empty, so the adapter never sees a
      // blank document.
      if (string.IsNullOrWhiteSpace(input))
      {
        throw new ArgumentException("Input cannot be null or empty.", nameof(input));
      }

      return m_YamlParser.Deserialize<T>(input);
    }

    /// <summary>
    /// Serializes an object to a YAML string.
    /// </summary>
    /// <typeparam name="T">The type of the object.</typeparam>
    /// <param name="objectInstance">The object to serialize to YAML.</param>
    /// <returns>String representation of the object in YAML.</returns>
    /// <exception cref="ArgumentNullException">The object cannot be null.</exception>

    public string Serialize<T>(T objectInstance)
    {
      // Null is rejected here, before the adapter is called.
      if (objectInstance == null)
      {
        throw new ArgumentNullException(nameof(objectInstance));
      }

      return m_YamlParser.Serialize<T>(objectInstance);
    }
  }
}
