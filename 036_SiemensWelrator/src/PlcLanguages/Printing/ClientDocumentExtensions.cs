namespace Siemens.Welrator.PlcLanguages.Printing {
  using System;
  using System.Drawing;
  using System.Resources;
  using Siemens.Automation.CommonServices.Printing.Content;
  using Siemens.Automation.CommonServices.Printing.Service;
  using Siemens.Welrator.PlcLanguages.Utilities;
  using static Siemens.Welrator.PlcLanguages.XmlUtilities.XmlCharacters;

  public static class ClientDocumentExtensions {
    /// <summary>
    /// Every documentation option this helper knows about, combined into one mask.
    /// </summary>
    public const DocumentationOption AllOptions = DocumentationOption.DocumentationAttributeAll
                                                | DocumentationOption.DocumentationAttributeSelection
                                                | DocumentationOption.DocumentationAttributeObsolete
                                                | DocumentationOption.DocumentationAttributeBasicSubset
                                                | DocumentationOption.DocumentationAttributeBasicSubsetFolder;

    public static DocumentationOption Options (this IClientContentDocument document) {
      if (document == null) {
        throw new ArgumentNullException("document");
      }
      // Throws if the "SelectedOptions" attribute is missing or does not hold a
      // DocumentationOption value.
      return (DocumentationOption)document.DocumentationAttributes["SelectedOptions"].Value;
    }

    public static SizeF GetMaximalSingleImageSize(this IClientContentDocument document) {
      if (document == null) {
        throw new ArgumentNullException("document");
      }
      // The attribute value must be a boxed SizeF, or the cast throws.
      return (SizeF)document.DocumentationAttributes["MaximumSingleImageSize"].Value;
    }

    public static bool ShouldPrintAll (this IClientContentDocument document) {
      // These checks pass a null document to Options, which throws ArgumentNullException.
      return document.Options().HasAnyFlag(DocumentationOption.DocumentationAttributeAll);
    }
    public static bool ShouldPrintSelection (this IClientContentDocument document) {
      return document.Options().HasAnyFlag(DocumentationOption.DocumentationAttributeSelection);
    }
    public static bool ShouldPrintBasicSubset (this IClientContentDocument document) {
      return document.Options().HasAnyFlag(DocumentationOption.DocumentationAttributeBasicSubset);
    }

    public static ColumnDescription CreateColumn (this ResourceManager resMgr, string key) {
      // 20 is the minimal column width used when the caller gives none.
      return resMgr.CreateColumn(key, 20);
    }
    public static ColumnDescription CreateColumn (this ResourceManager resMgr, string key, int minimalWidth) {
      if (resMgr == null) {
        throw new ArgumentNullException("resMgr");
      }
      // A missing resource gives a placeholder title, for example key "Name" becomes "<Name>",
      // instead of a null header.
      return new LeafColumnDescription(resMgr.GetString(key) ?? "<" + key + ">", minimalWidth);
    }

    /// <summary>
    /// Creates a <see cref="SimpleText"/> document from the specified string. Also converts any invalid XML-1.0 characters.
    /// </summary>
    /// <param name="linesSeparatedWithLF">The complete text as single <see cref="string"/> value with lines separated with NewLine.</param>
    /// <returns>A <see cref="SimpleText"/> instance with simple text lines.</returns>
    public static SimpleText RenderText (this string linesSeparatedWithLF) {
      var result = new SimpleText();
      // The whole text becomes a single line, even if it contains line feeds.
      result.SimpleTextLines = new[] { V1_0.EncodeInvalid(linesSeparatedWithLF ?? string.Empty) };
      return result;
    }

    /// <summary>
    /// Creates a <see cref="SimpleText"/> document from the specified string. Also converts any invalid XML-1.0 characters.
    /// </summary>
    /// <param name="linesSeparatedWithLF">The complete text as single <see cref="string"/> value with lines separated with NewLine.</param>
    /// <returns>A <see cref="SimpleText"/> instance with simple text lines.</returns>
    public static SimpleText RenderMultiLineText(this string linesSeparatedWithLF) {
      if (linesSeparatedWithLF == null) {
        return string.Empty.RenderText();
      }
      // Text without a line feed goes through the single-line path.
      if (linesSeparatedWithLF.IndexOf('\n') < 0) {
        return linesSeparatedWithLF.RenderText();
      }
      var result = new SimpleText();
      // Carriage returns are removed so both CRLF and LF endings give the same lines, for example
      // "a\r\nb" becomes "a" and "b"; a trailing line feed gives an empty last line.
      result.SimpleTextLines = V1_0.EncodeInvalid(linesSeparatedWithLF).Replace("\r", string.Empty).Split('\n');
      return result;
    }

    public static TextCell RenderMultiLineCell (this string linesSeparatedWithLF) {
      return new TextCell() { Text = linesSeparatedWithLF.RenderMultiLineText() };
    }
  }
}
