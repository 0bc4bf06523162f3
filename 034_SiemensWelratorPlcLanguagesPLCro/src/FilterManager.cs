using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.PlcLanguages.PLCrossRef.AssignmentView;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  public class FilterManager
  {
    #region Memberforconfigurationfiles

    private ISettingsService m_SettingsService;

    #endregion

    #region Members

    private ICoreObject m_SelectedObject;

    /// <summary>
    /// The working context provides the interface services
    /// </summary>
    private IWorkingContext m_WorkingContext;

    private readonly Hashtable m_Filter = new Hashtable();

    private string m_SelectedFilterName = string.Empty;

    private string[] m_FilterNames;

    private char[] m_Delimiter;

    private readonly Regex m_SingleAddressRegEx = new Regex("^[0-9]+$");

    private readonly Regex m_RangeRegEx = new Regex("^([0-9]+-[0-9]+)$");

    private readonly Regex m_ValidFilterCharsRegEx = new Regex("^[0-9;,*-]*$");

    private string[] m_Split;

    #endregion

    #region Membersforlocalization

    private ResourceManager m_ResourceManager;

    private string m_DefaultUIFilterName;

    internal string s_DefaultFilterName = "<No filter>";
    #endregion

    #region Constants for local members
    
    /// <summary>
    /// Path with filter list in Settings.xml
    /// </summary>
    private const string s_SettingPathForFilterNames = "PlcLanguages/PLCrossRef/AssignmentList/Filters";

    private readonly char[] s_AreaDelocatorArray = new char[] { '-' };

    private const string s_FrameResource = "Siemens.Welrator.PlcLanguages.PLCrossRef.PLCrossRefFrame.FrameResource";

    /// <summary>
    /// String: Notify Application with a Error 'SyntaxError'
    /// </summary>
    private const string s_SyntaxErrorId = "Error.SyntaxError";

    /// <summary>
    /// String: Notify Application with a Error 'BigValue'
    /// </summary>
    private const string s_BigValue = "Error.BigValue";

    /// <summary>
    /// Notify the user that the filter value to big, String is "FilterValueToBig"
    /// </summary>
    private const string s_FilterValueToBig = "FilterValueToBig";

    /// <summary>
    /// Notify the user that the filter value is too small, String is "FilterValueToSmall"
    /// </summary>
    private const string s_FilterValueToSmall = "FilterValueToSmall";

    // Notify the user that the filter has a Address duplicated "FilterDuplicate"
    private const string s_FilterDuplicate = "FilterDuplicate";

    /// <summary>
    /// Notify the user that the filter has a Address already declared with a single address
    /// or in a address area "FilterAlreadyDeclared"
    /// </summary>
    private const string s_FilterAlreadyDeclared = "FilterAlreadyDeclared";

    /// <summary>
    /// Notify the user that the filter has a Address already declared in area  "FilterAlreadyDeclaredArea"
    /// </summary>
    private const string s_FilterAlreadyDeclaredArea = "FilterAlreadyDeclaredArea";

    /// <summary>
    /// Notify the user that the filter has a fault in the first value
    /// when a thirt number is declared "FilterFirstValue"
    /// </summary>
    private const string s_FilterFirstValue = "FilterFirstValue";

    /// <summary>
    /// Resource Id to display the default filter name
    /// </summary>
    private const string s_DefaultResourceFilterId = "DefaultFilterName";

    internal char[] Delimiter
    {
      get
      {
        if (m_Delimiter == null)
        {
          // Both the ASCII and the full-width semicolon separate entries, because
          // FormatInputString turns each kind of comma only into its matching semicolon.
          m_Delimiter = new[] { Convert.ToChar(';'), Convert.ToChar('；') };
        }
        return m_Delimiter;
      }
    }

    /// <summary>
    /// Ressource manager for localization of the outputs
    /// </summary>
    internal ResourceManager ResourceManager
    {
      get
      {
        if (m_ResourceManager != null)
        {
          return m_ResourceManager;
        }
        m_ResourceManager = new ResourceManager(s_FrameResource, GetType().Assembly);
        return m_ResourceManager;
      }
    }
    
    #endregion

    #region Public API
    /// <summary>
    /// The selected object.
    /// </summary>
    public ICoreObject SelectedObject
    {
      get
      {
        return m_SelectedObject;
      }
      set
      {
        m_SelectedObject = value;
      }
    }

    public Hashtable Filter
    {
      get
      {
        return m_Filter;
      }
    }

    /// <summary>
    /// The working context
    /// </summary>
    public IWorkingContext WorkingContext
    {
      get
      {
        return m_WorkingContext;
      }

      set
      {
        m_WorkingContext = value;
      }
    }

    public string SelectedFilterName
    {
      get
      {
        return m_SelectedFilterName;
      }

      set
      {
        m_SelectedFilterName = value;
      }
    }

    public string[] FilterNames
    {
      get
      {
        return m_FilterNames;
      }

      set
      {
        m_FilterNames = value;
      }
    }

    /// <summary>
    /// The settings service which stores the filters
    /// </summary>
    internal ISettingsService SettingsService
    {
      get
      {
        return m_SettingsService;
      }

      set
      {
        m_SettingsService = value;
      }
    }

    /// <summary>
    /// The localized name of the default filter
    /// </summary>
    internal string DefaultUiFilterName
    {
      get
      {
        if (string.IsNullOrEmpty(m_DefaultUIFilterName))
        {
          m_DefaultUIFilterName = ResourceManager.GetString(s_DefaultResourceFilterId);
        }
        return m_DefaultUIFilterName;
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="workingContext"></param>
    /// <param name="settingService"></param>
    public FilterManager(IWorkingContext workingContext, ISettingsService settingService)
    {
      // With no working context the manager stays empty: no settings service, no filter names and
      // no loaded filter.
      if (workingContext == null)
      {
        return;
      }
      WorkingContext = workingContext;
      SettingsService = settingService;
      FilterNames = LoadFilterNames();
      LoadFilterSettings(s_DefaultFilterName);
    }

    ///<summary>
    ///Loads the all filter names which are stored in the settings file.
    ///</summary>
    internal string[] LoadFilterNames()
    {
      string[] result = null;
      if (SettingsService != null)
      {
        ISettingNode filterSettainNameNode = SettingsService.GetAvailableSettingNodes(s_SettingPathForFilterNames);
        SortedList<string, string> filterNamesList = new SortedList<string, string>();
        foreach (ISettingNode settingNode in filterSettainNameNode.ChildSettingNodes)
        {
          if (!filterNamesList.ContainsKey(settingNode.Name))
          {
            // The internal default node is skipped; the localized default name is added once below
            // instead.
            if (settingNode.Name != s_DefaultFilterName)
            {
              filterNamesList.Add(settingNode.Name, settingNode.Name);
            }
          }
        }
        // SortedList keeps the names in ordinal key order, so the returned array is sorted and the
        // default name sits among them, not first.
        if ((!filterNamesList.ContainsValue(DefaultUiFilterName)) && (DefaultUiFilterName != null))
        {
          filterNamesList.Add(DefaultUiFilterName, DefaultUiFilterName);
        }
        result = new string[filterNamesList.Count];
        int i = 0;
        foreach (string name in filterNamesList.Values)
        {
          result[i] = name;
          i++;
        }
        FilterNames = result;
      }

      return result;
    }

    /// <summary>
    /// Loads the filter settings from the storage via Framework API.
    /// </summary>
    /// <param name="selectedItem">A string</param>
    public Hashtable LoadFilterSettings(string selectedItem)
    {
      // Both an empty name and the localized default name map to the internal default node, so the
      // UI label never becomes a settings path.
      if (string.IsNullOrEmpty(selectedItem) || (selectedItem == DefaultUiFilterName))
      {
        selectedItem = s_DefaultFilterName;
      }
      ICollection<ISettingInfo> result = SettingsService.GetAvailableSettings(s_SettingPathForFilterNames + "/" + selectedItem);
      // The table is cleared in place so adapters holding the Filter reference see the newly
      // loaded values.
      Filter.Clear();
      if (result != null)
      {
        foreach (ISettingInfo setting in result)
        {
          string node = ExtractNodeName(setting.Id);
          // Any setting that is not a string is read as bool; the table holds only these two value
          // types.
          if (setting.Type == SettingType.String)
          {
            Filter.Add(node, SettingsService.GetValue<string>(setting.Id));
          }
          else
          {
            Filter.Add(node, SettingsService.GetValue<bool>(setting.Id));
          }
        }
      }
      return Filter;
    }

    /// <summary>
    /// Extract the last entry from the setting Path name.
    /// e.g Infrastructure/Cross-Reference/AssignmentList/AssignedCheckBox
    /// runs to AssignedCheckBox
    /// </summary>
    /// <param name="settingsId"></param>
    /// <returns></returns>
    internal string ExtractNodeName(string settingsId)
    {
      char[] delimiter = "/".ToCharArray();
      string[] split = settingsId.Split(delimiter);
      return split[split.Length - 1];
    }

    /// <summary>
    /// Checks text declaration for possible errors
    /// </summary>
    /// <param name="text">text is string to test</param>
    /// <param name="errorDescription">errorDescription.The Method brings back the error information.</param>
    /// <returns>True if check is Ok</returns>
    internal bool ValidateSyntax(string text, out string errorDescription)
    {
      bool valid = true;
      errorDescription = string.Empty;
      if (m_ValidFilterCharsRegEx.IsMatch(text))
      {
        // Empty parts from doubled delimiters are skipped, so 1;;2 passes the syntax check.
        m_Split = text.Split(Delimiter);

        foreach (string parts in m_Split)
        {
          if (!string.IsNullOrEmpty(parts))
          {
            // A lone '*' passes as a wildcard; anything else must be a plain number or a from-to
            // range.
            if (!parts.Equals(Convert.ToString('*')))
            {
              if ((!m_SingleAddressRegEx.IsMatch(parts)) && (!m_RangeRegEx.IsMatch(parts)))
              {
                valid = false;
                break;
              }
            }
          }
        }
      }
      else
      {
        valid = false;
      }

      // if input is not valid, show a correct error message.
      if (!valid)
      {
        string errortext = ResourceManager.GetString(s_SyntaxErrorId);

        errorDescription = errortext;
      }

      return valid;
    }

    /// <summary>
    /// Checks the filter input for double entrys or a wrong declaration.
    /// </summary>
    /// <param name="inputText">(in): Input data for test</param>
    /// <param name="outputText">(out): Brings the formatted input data back</param>
    /// <param name="errorDescription">(out): Brings the error description back</param>
    /// <returns>True if test is valid else false</returns>
    internal bool CheckTextInput(string inputText, out string outputText, out string errorDescription)
    {
      // Formatting runs first, so all later checks see normalized text without spaces and with ';'
      // as separator.
      outputText = FormatInputString(inputText);

      // Validate the syntax
      bool isValid = ValidateSyntax(outputText, out errorDescription);
      
      // The syntax error text replaces whatever ValidateSyntax wrote, so the message is the same
      // for every syntax failure.
      if (!isValid)
      {
        errorDescription = ResourceManager.GetString(s_SyntaxErrorId);
        return false;
      }

      // Validate single addresses
      errorDescription = ValidateSingleAddresses(outputText);
      // Area checks run only when single addresses passed, so only the first error found is
      // reported.
      if (string.IsNullOrEmpty(errorDescription))
      {
        // Validate address areas
        errorDescription = ValidateAddressAreas(outputText);
      }

      if (!string.IsNullOrEmpty(errorDescription))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Format the input string, remove blank spaces and normalize the delimiters
    /// </summary>
    /// <param name="text"> text is input data for filter</param>
    /// <returns>The Method brings back a valid Input String</returns>
    internal string FormatInputString(string text)
    {
      if (text != null)
      {
        // Remove blank spaces from data stream.
        string noEmptyTextInput = text.Replace(" ", null);

        // Replace chinese ',' to chinese ';'
        noEmptyTextInput = noEmptyTextInput.Replace(Convert.ToChar('，'), Convert.ToChar('；'));

        // Replace ascii ',' to ascii ';'
        noEmptyTextInput = noEmptyTextInput.Replace(',', ';');

        // Commas were already replaced above, so only the semicolon check can be true here.
        bool endsWithSemicolon = noEmptyTextInput.EndsWith(';'.ToString(CultureInfo.InvariantCulture));
        bool endsWithComma = noEmptyTextInput.EndsWith(','.ToString(CultureInfo.InvariantCulture));
        // Removes the last delimiter, if the input ends with one
        if (endsWithSemicolon | endsWithComma)
        {
          noEmptyTextInput = noEmptyTextInput.Remove(noEmptyTextInput.Length - 1, 1);
        }

        // Split the input data string
        string[] split = noEmptyTextInput.Split(Delimiter);
        int i = 0;
        var newText = new StringBuilder();
        foreach (string parts in split)
        {
          // String have the Format 0;1;2;3;4.. e.g. Format only a address was given
          if (m_SingleAddressRegEx.IsMatch(parts))
          {
            // Numbers of seven or more digits are rejected before parsing, so Convert.ToInt64
            // never overflows here.
            if (parts.Length < 7)
            {
              long test = Convert.ToInt64(parts);
              if (test < 65536)
              {
                // Round-tripping through int drops leading zeros, e.g. 007 becomes 7, so
                // duplicates are found by value.
                split[i] = Convert.ToInt32(parts).ToString();
              }
              else
              {
                // Returning the raw part instead of formatted text makes the caller's later checks
                // see an out-of-range number, e.g. 70000 reaches ValidateSingleAddresses and is
                // reported as too big.
                return parts;
              }
            }
            else
            {
              // Brings a error message
              return ResourceManager.GetString(s_BigValue);
            } 
          }

          // String have the Format 1-5;3-8  e.g. Format address area was given
          else
          {
            string[] test = parts.Split(s_AreaDelocatorArray);
            if ((test.Length == 2) && (!test[0].Equals(Convert.ToString('*'))))
            {
              // Brings a error message
              if ((test[0].Length > 7) || (test[1].Length > 7))
              {
                return ResourceManager.GetString(s_BigValue);
              }

              int a = -1;
              int b = -1;

              // A side that does not parse keeps its original text, so ValidateSyntax can still
              // reject it.
              if (!int.TryParse(test[0], out a))
              {
                a = -1;
              }

              if (!int.TryParse(test[1], out b))
              {
                b = -1;
              }

              if ((a == -1) || (b == -1))
              {
                split[i] = $"{test[0]}{'-'}{test[1]}";
              }
              else
              {
                split[i] = $"{a}{'-'}{b}";
              }
            }
          }
          
          // Add the Delimiter between the address/areas, e.g. 1-5;7;2-4
          if (i == (split.Length - 1))
          {
            newText.Append(split[i]);
          }
          else
          {
            newText.Append(split[i] + ";");
          }
          i++;
        }

        // Valide Address Areas
        for (int k = 0; k < split.Length; k++)
        {
          string[] test = split[k].Split(s_AreaDelocatorArray);
          // A degenerate range such as 5-5 is collapsed to the single address 5 in the output
          // text.
          if ((!test[0].Equals(Convert.ToString('*'))) && (test.Length == 2) && (test[0] == test[1]))
          {
            split[k] = test[0];
            newText = new StringBuilder(string.Join(";", split));
          }
        }

        return newText.ToString();
      }
      return string.Empty;
    }

    /// <summary>
    /// Checks this range overlaps to the previous range e.g: (1-10;7-15) is false
    /// </summary>
    /// <param name="text">Text</param>
    /// <returns>Empty string if range validation ok, otherwise the error description.</returns>
    private string ValidateAddressAreas(string text)
    {
      string[] split = text.Split(Delimiter);
      // Keys are range starts, so iteration below runs in ascending start order.
      var areaNumbers = new SortedList();
      var validText = new int[split.Length, 2];

      foreach (string parts in split)
      {
        string[] test = parts.Split(s_AreaDelocatorArray);

        if (!test[0].Equals(Convert.ToString('*')) && (test.Length == 2))
        {
          int first = Convert.ToInt32(test[0]);
          int second = Convert.ToInt32(test[1]);

          // Error center: Check wether the end of the range is out of the limit.
          // Error center: Check wether the range numbers begin with a negative number.
          if (first > 65536)
          {
            var values = new object[] { first };
            var errorResult = new MultiLanguageString(
              s_FilterValueToBig, typeof(AssignmentGridResource), values);
            return errorResult.ToString();
          }
          if (first < 0)
          {
            var values = new object[] { first };
            var errorResult = new MultiLanguageString(
              s_FilterValueToSmall, typeof(AssignmentGridResource), values);
            return errorResult.ToString();
          }
          // Error center: Check wether the end of the range is out of the limit.
          // Error center: Check wether the second range number is a negative number
          if (second > 65536)
          {
            var values = new object[] { second };
            var errorResult = new MultiLanguageString(
              s_FilterValueToBig, typeof(AssignmentGridResource), values);
            return errorResult.ToString();
          }
          if (second < 0)
          {
            var values = new object[] { second };
            var errorResult = new MultiLanguageString(
              s_FilterValueToSmall, typeof(AssignmentGridResource), values);
            return errorResult.ToString();
          }

          // Error center: Check wether the first value in the range is bigger as the second.
          if (first > second)
          {
            areaNumbers.Clear();
            var values = new object[] { first, second };
            var errorResult = new MultiLanguageString(
              s_FilterFirstValue, typeof(AssignmentGridResource), values);
            return errorResult.ToString();
          }
          // Error center: Check wether the address number is duplicated.
          if (!areaNumbers.Contains(first))
          {
            areaNumbers.Add(first, second);
          }
          else
          {
            areaNumbers.Clear();
            var values = new object[] { first };
            var errorResult = new MultiLanguageString(
              s_FilterAlreadyDeclaredArea, typeof(AssignmentGridResource), values);
            return errorResult.ToString();
          }
        }
      }

      // Copies the sorted areas into the array so neighbours can be read by index; rows beyond the
      // count of areas keep their default 0.
      int arrayLenth = 0;
      foreach (DictionaryEntry item in areaNumbers)
      {
        validText.SetValue(item.Key, arrayLenth, 0);
        validText.SetValue(item.Value, arrayLenth, 1);

        arrayLenth++;
      }

      // Valide the key value pairs to find out whether the sequences are follow each other
      // e.g 1-100;3-8  ====> Faild (3-8 lies in the area of 1-100)
      int x = validText.Length / 2;
      // The loop walks adjacent pairs of areas in ascending start order, so each area is only
      // compared with the next one.
      int i = 0;
      int j = 1;
      for (int k = 0; k < x; k++)
      {
        if (x > j)
        {
          // Rows past the filled count stay 0, so a zero end marks an unused row and the pair is
          // skipped.
          if ((x >= 2) && !(Convert.ToInt32(validText.GetValue(j, 1)) == 0))
          {
            int first = Convert.ToInt32(validText.GetValue(i, 0));
            int second = Convert.ToInt32(validText.GetValue(i, 1));
            int third = Convert.ToInt32(validText.GetValue(j, 0));
            int fourth = Convert.ToInt32(validText.GetValue(j, 1));

            // Because rows are sorted by start, first > third cannot happen for distinct keys; the
            // real overlap test is second >= third, e.g. 1-10;7-15 fails since 10 > 7.
            if ((first > third) || (first > fourth))
            {
              if (first > third)
              {
                var values = new object[] { third, first, second };
                var errorResult = new MultiLanguageString(
                  s_FilterAlreadyDeclared, typeof(AssignmentGridResource), values);
                return errorResult.ToString();
              }
              else
              {
                var values = new object[] { fourth, first, second };
                var errorResult = new MultiLanguageString(
                  s_FilterAlreadyDeclared, typeof(AssignmentGridResource), values);
                return errorResult.ToString();
              }
            }
            if ((second >= third) || (second >= fourth))
            {
              if (second >= third)
              {
                var values = new object[] { third, first, second };
                var errorResult = new MultiLanguageString(
                  s_FilterAlreadyDeclared, typeof(AssignmentGridResource), values);
                return errorResult.ToString();
              }
              else
              {
                var values = new object[] { fourth, first, second };
                var errorResult = new MultiLanguageString(
                  s_FilterAlreadyDeclared, typeof(AssignmentGridResource), values);
                return errorResult.ToString();
              }
            }
          }
          i++;
          j++;
        }
      }
      
      return string.Empty;
    }

    /// <summary>
    /// Check wether the single address is already contained in an address area?
    /// e.g. 1-10;10 ====> faild (10 is already in the address area indexed: address 1)
    /// </summary>
    /// <param name="text">Text  is input data stream</param>
    /// <returns>Empty string if validation is correctly, otherwise the error description</returns>
    private string ValidateSingleAddresses(string text)
    {
      string[] split = text.Split(Delimiter);
      var singleNumbers = new SortedList<int, int>();
      var areaNumbers = new Hashtable();

      foreach (string parts in split)
      {
        string[] test = parts.Split(s_AreaDelocatorArray);
        if (!test[0].Equals(Convert.ToString('*')))
        {
          if (test.Length != 2)
          {
            if (test[0].Length != 0)
            {
              // Parsed as long first so a large number yields the too-big message instead of an
              // overflow.
              long lTest = Convert.ToInt64(test[0]);
              int single;
              if (lTest < 65536)
              {
                single = Convert.ToInt32(test[0]);
              }

              // Error center: Check wether the range numbers are bigger as the limit.
              else
              {
                var values = new object[] { test[0] };
                var result = new MultiLanguageString(
                s_FilterValueToBig, typeof(AssignmentGridResource), values);
                return result.ToString();
              }
              if (single > 65536)
              {
                var values = new object[] { single };
                var result = new MultiLanguageString(
                s_FilterValueToBig, typeof(AssignmentGridResource), values);
                return result.ToString();
              }

              // Error center: Check wether the range numbers are smaller as 0
              if (single < 0)
              {
                var values = new object[] { single };
                var result = new MultiLanguageString(
                s_FilterValueToSmall, typeof(AssignmentGridResource), values);
                return result.ToString();
              }

              // Error center: Check wether the address is duplicated.
              if (!singleNumbers.ContainsKey(single))
              {
                singleNumbers.Add(single, single);
              }
              else
              {
                singleNumbers.Clear();
                var values = new object[] { single };
                var result = new MultiLanguageString(
                  s_FilterDuplicate, typeof(AssignmentGridResource), values);
                return result.ToString();
              }
            }
          }
          else
          {
            int first = Convert.ToInt32(test[0]);
            int second = Convert.ToInt32(test[1]);
            // Two ranges with the same start are reported even when their ends differ, e.g.
            // 1-5;1-8.
            if (!areaNumbers.ContainsKey(first))
            {
              areaNumbers.Add(first, second);
            }
            else
            {
              areaNumbers.Clear();
              var values = new object[] { first, second };
              var result = new MultiLanguageString(
                  s_FilterAlreadyDeclaredArea, typeof(AssignmentGridResource), values);
              return result.ToString();
            }
          }
        }
      }

      // Error center: Check whether the number is already in the address area.
      if (singleNumbers.Count > 0)
      {
        foreach (int key in singleNumbers.Keys)
        {
          foreach (int rangeKey in areaNumbers.Keys)
          {
            object value = areaNumbers[rangeKey];
            int secondValue = Convert.ToInt32(value);
        
            // Bounds are inclusive, e.g. 1-10;10 fails because 10 lies in 1-10.
            if ((key >= rangeKey) && (key <= secondValue))
            {
              singleNumbers.Clear();
              areaNumbers.Clear();
              var values = new object[] { key, rangeKey, secondValue };
              var result = new MultiLanguageString(
                  s_FilterAlreadyDeclared, typeof(AssignmentGridResource), values);
              return result.ToString();
            }
          }
        }
      }
      singleNumbers.Clear();
      return string.Empty;
    }


    #endregion
  }
}
