/*
 * Writes a device's text lists into a text export format. Export checks its arguments, resets its
 * per-run state and reads the project language names. ExportTextLists then builds every row in
 * memory, one properties row per list followed by one row per referenced range entry, and only
 * afterwards sends the rows through a TextlistExportWriter created on first use. Entry texts are
 * parsed as formatted XML and flattened, with tag and text list fields turned into field
 * references. The field columns found this way are added to the first row so the header covers
 * them. Cancelling the progress bar stops either phase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Base.BaseImplementations;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Text;

public class TextlistObjectModelToExportMapper : ObjectModelToExportMapper
{
  // Fields
  private TextlistExportWriter textlistExportWriter;

  /// <summary>
  /// Highest field number already added as a column to the first row; AdjustHeader compares it with
  /// maxFieldNumber so that only new columns are added.
  /// </summary>
  private uint lastMaxFieldNumber;

  /// <summary>
  /// Set by the first non-null text list, so only that list's properties row carries the Value and
  /// per-language Entry keys.
  /// </summary>
  private bool textlistHeaderWritten;

  // Properties
  private TextlistExportWriter TextlistExportWriter
  {
    get
    {
      if (this.textlistExportWriter == null)
      {
        // textWriter is set by Export, so the writer can only be created during an export. Export
        // also clears this cache, so each run writes to its current text writer.
        if (this.textWriter == null)
          throw new InvalidOperationException("TextWriter must not be null");
        this.textlistExportWriter = new TextlistExportWriter(this.textWriter, this.writeHeaders);
      }
      return this.textlistExportWriter;
    }
  }

  // Methods
  public TextlistObjectModelToExportMapper(bool writeHeaders)
    : base(writeHeaders)
  {
  }

  public TextlistObjectModelToExportMapper()
    : this(writeHeaders: true)
  {
  }

  /// <summary>
  /// Returns null for a null fragment list and an empty string for an empty one. Tag and text list
  /// fields become field references, other fields and empty texts are skipped, and plain text is
  /// written through TextlistTextWriter.WriteValue.
  /// </summary>
  private string EntryTextToExportString(IList textFragments)
  {
    string exportString = (string) null;
    if (textFragments != null)
    {
      StringBuilder stringBuilder = new StringBuilder();
      for (int index = 0; index < textFragments.Count; ++index)
      {
        TextFragment textFragment = textFragments[index] as TextFragment;
        if (textFragment is FieldTextFragment)
        {
          string str = (string) null;
          if (textFragment is TagFieldTextFragment textFragment1)
            str = this.TagFieldToExportString(textFragment1);
          else if (textFragment is TextlistFieldTextFragment textFragment2)
            str = this.TextlistFieldToExportString(textFragment2);
          if (!string.IsNullOrEmpty(str))
            stringBuilder.Append(str);
        }
        else if (!string.IsNullOrEmpty(textFragment.Text))
        {
          StringBuilder sb = new StringBuilder();
          using (StringWriter sw = new StringWriter(sb))
            new TextlistTextWriter(sw).WriteValue(textFragment.Text);
          stringBuilder.Append(sb);
        }
      }
      exportString = stringBuilder.ToString();
    }
    return exportString;
  }

  private string TextlistTextToExportString(string text)
  {
    string exportText = text;
    if (!string.IsNullOrEmpty(text))
    {
      // If parsing throws an XmlException, an error message is logged and the raw text is exported
      // unchanged. The reader is closed in every case.
      FormattedTextXmlReader formattedTextXmlReader = new FormattedTextXmlReader(text);
      try
      {
        string convertedText = this.EntryTextToExportString(formattedTextXmlReader.ReadFormattedTextXml());
        if (convertedText != null)
          exportText = convertedText;
      }
      catch (XmlException ex)
      {
        ErrorService.AddMessage((object) this, OutputChannels.IsNortaVelSpecific, 0, MessageLevels.IsErrorMessage, "Formatted text expected but XML parse error \"" + ex.Message + "\" for text: ", (string) null, (Exception) null, (string) null, (object) null, (object) null, (object[]) null);
      }
      finally
      {
        formattedTextXmlReader.Close();
      }
    }
    return exportText;
  }

  protected override string TagFieldToExportString(TagFieldTextFragment fieldFragment)
  {
    // The tag handle is resolved to its project-qualified name. The fragment's export pattern is
    // passed to GetFieldReferenceAndStoreFieldInfo, and its result becomes the text placed in the
    // entry.
    string qualifiedName = this.QualifiedNameReference(fieldFragment.Handle, useProjectString: true);
    return this.GetFieldReferenceAndStoreFieldInfo(new TagFieldTextFragmentExt(fieldFragment, qualifiedName).ToExportFormatWithPattern());
  }

  private Dictionary<string, string> CreateCommonProperties(HmiTextList textlist)
  {
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary["Name"] = textlist.Name;
    // Range exports as R, Bits as BN and MaskedBits as B; any other value exports as empty.
    switch (textlist.ListRange)
    {
      case ListRange.Range:
        dictionary["ListRange"] = "R";
        break;
      case ListRange.Bits:
        dictionary["ListRange"] = "BN";
        break;
      case ListRange.MaskedBits:
        dictionary["ListRange"] = "B";
        break;
      default:
        dictionary["ListRange"] = string.Empty;
        break;
    }
    string comment = textlist.Comment;
    // Non-empty comments go through TextlistTextWriter.WriteValue like entry texts; null or empty
    // comments are stored as they are.
    if (!string.IsNullOrEmpty(comment))
    {
      StringBuilder sb = new StringBuilder();
      using (StringWriter sw = new StringWriter(sb))
        new TextlistTextWriter(sw).WriteValue(comment);
      comment = sb.ToString();
    }
    dictionary["Comment"] = comment;
    return dictionary;
  }

  private void AdjustHeader()
  {
    // Example: with lastMaxFieldNumber 1 and maxFieldNumber 3, the keys FieldPseudoProperty[02]
    // and FieldPseudoProperty[03] are added empty to the first row, and keys already there are
    // kept.
    if (this.lastMaxFieldNumber >= this.maxFieldNumber)
      return;
    Dictionary<string, string> itemsToExport = this.itemsToExport[0];
    for (uint index = this.lastMaxFieldNumber + 1U; index <= this.maxFieldNumber; ++index)
    {
      string key = string.Format("{0}[{1:D2}]", (object) "FieldPseudoProperty", (object) index);
      if (!itemsToExport.ContainsKey(key))
        itemsToExport[key] = string.Empty;
    }
    this.lastMaxFieldNumber = this.maxFieldNumber;
  }

  private void ExportTextlistProperties(HmiTextList textlist)
  {
    // A new field hash is made for each list before the null check.
    this.fieldIndexHash = new Dictionary<string, uint>();
    // A null list, such as an item that is not an HmiTextList, adds no rows.
    if (textlist == null)
      return;
    Dictionary<string, string> commonProperties = this.CreateCommonProperties(textlist);
    this.itemsToExport.Add(commonProperties);
    if (!this.textlistHeaderWritten)
    {
      this.textlistHeaderWritten = true;
      commonProperties["Value"] = string.Empty;
      foreach (string str in this.projectLanguageNames)
        commonProperties["Entry[" + str + "]"] = string.Empty;
    }
    // Without forward references the list exports only its properties row.
    if (textlist.ForwardReferences.Count <= 0)
      return;
    IList referencingObjects = textlist.ForwardReferences.GetReferencingObjects(TypeResolver.TextImageRange);
    for (int index = 0; index < referencingObjects.Count; ++index)
    {
      // Only referencing text image ranges that are device proxies become rows; their Name repeats
      // the list name while ListRange and Comment stay empty.
      if (referencingObjects[index] is IHmiDeviceProxy hmiDeviceProxy)
      {
        Dictionary<string, string> itemsToExport = new Dictionary<string, string>();
        itemsToExport["Name"] = textlist.Name;
        itemsToExport["ListRange"] = string.Empty;
        itemsToExport["Comment"] = string.Empty;
        // The range value Default exports as *. Values that TextlistImportReader.IsRangeValue
        // accepts are wrapped in double quotes, and other values are written bare.
        if (((HmiTextRange) hmiDeviceProxy.BaseHmiObject).RangeValue.ToString() != "Default")
        {
          if (TextlistImportReader.IsRangeValue(((HmiTextRange) hmiDeviceProxy.BaseHmiObject).RangeValue.ToString()))
          {
            itemsToExport["Value"] = "\"" + ((HmiTextRange) hmiDeviceProxy.BaseHmiObject).RangeValue.ToString() + "\"";
          }
          else
          {
            itemsToExport["Value"] = ((HmiTextRange) hmiDeviceProxy.BaseHmiObject).RangeValue.ToString();
          }
        }
        else
        {
          itemsToExport["Value"] = "*";
        }
        // If the entry handle does not resolve to a text, every language column is null.
        IHmiText hmiObject = ((HmiTextRange) hmiDeviceProxy.BaseHmiObject).EntryHandle.GetHmiBaseObject(this.context) as IHmiText;
        foreach (string projectLanguageName in this.projectLanguageNames)
        {
          string str = hmiObject == null ? (string) null : this.TextlistTextToExportString(((IBaseText) hmiObject)[projectLanguageName]);
          itemsToExport["Entry[" + projectLanguageName + "]"] = str;
        }
        // Each entry in fieldIndexHash becomes a column keyed by its number and holding the field
        // reference; for example, 3 gives FieldPseudoProperty[03]. The header is then widened and
        // the hash is emptied for the next row.
        if (this.fieldIndexHash != null)
        {
          foreach (KeyValuePair<string, uint> keyValuePair in this.fieldIndexHash)
          {
            string key = string.Format("{0}[{1:D2}]", (object) "FieldPseudoProperty", (object) keyValuePair.Value);
            itemsToExport[key] = keyValuePair.Key;
          }
          this.AdjustHeader();
          this.fieldIndexHash.Clear();
        }
        this.itemsToExport.Add(itemsToExport);
      }
    }
  }

  private void ExportTextLists(IList<IHmiTextList> textLists)
  {
    // The capacity is one more than the list count, but lists with ranges add more rows than that.
    this.itemsToExport = new List<Dictionary<string, string>>(textLists.Count + 1);
    this.progressBar.SetProgressTextResource("ProgressBarCurrentStepText", textLists.Count);
    int idx = 0;
    this.progressBar.ProgressSteps(0, idx);
    foreach (IHmiTextList textList in (IEnumerable<IHmiTextList>) textLists)
    {
      if (this.progressBar.IsCanceled)
        break;
      this.ExportTextlistProperties(textList as HmiTextList);
      this.progressBar.ProgressSteps(1, ++idx);
    }
    // Rows are written only after all of them are built, so columns that AdjustHeader adds to the
    // first row are present before anything is written.
    foreach (Dictionary<string, string> dictionary in this.itemsToExport)
    {
      if (this.progressBar.IsCanceled)
        break;
      this.TextlistExportWriter.Write(dictionary);
      // Each row is cleared after it is written; after a cancel, the remaining rows are not
      // written.
      dictionary.Clear();
    }
    this.itemsToExport.Clear();
    this.progressBar.SetProgressTextResource("ProgressBarEndStepText", 0);
  }

  public void Export(TextWriter textWriter, IHmiObject device, IList<IHmiTextList> textLists, IProgressing progressBar)
  {
    if (textWriter == null)
      throw new ArgumentNullException("textWriter");
    if (device == null)
      throw new ArgumentNullException("device");
    if (textLists == null)
      throw new ArgumentNullException("textLists");
    if (progressBar == null)
      throw new ArgumentNullException("progressBar");
    // State from an earlier run is reset, including the cached writer, so the same instance can
    // export again.
    this.lastMaxFieldNumber = 0U;
    this.maxFieldNumber = 0U;
    this.textlistHeaderWritten = false;
    this.textlistExportWriter = (TextlistExportWriter) null;
    this.device = device;
    this.context = device.Context;
    this.textWriter = textWriter;
    this.progressBar = progressBar;
    // If no language list is returned, the export fails with InvalidOperationException before any
    // row is built.
    this.projectLanguageNames = ImportExportHelper.ReadProjectLanguages(this.device);
    if (this.projectLanguageNames == null)
      throw new InvalidOperationException("No project language exists - corrupted project!");
    this.ExportTextLists(textLists);
  }
}
