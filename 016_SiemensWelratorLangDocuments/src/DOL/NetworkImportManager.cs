using System;
using System.Collections.Generic;
using System.Linq;
using static System.StringComparison;

using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.DBE;
using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;
using Siemens.Welrator.Lang.Documents.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Documents.DOL
{
  internal class NetworkImportManager
  {
    private readonly IImportFactory m_ImportFactory;
    private readonly IIECPLObject m_IecplObject;
    private readonly DocumentFeedbackLogger m_FeedbackLogger;
    private readonly string m_ResourceFilepath;
    internal NetworkImportManager(IImportFactory importFactory, IIECPLObject iecplObject, DocumentFeedbackLogger feedbackLogger, string resourceFilepath)
    {
      m_ImportFactory = importFactory;
      m_IecplObject = iecplObject;
      m_FeedbackLogger = feedbackLogger;
      m_ResourceFilepath = resourceFilepath;

    }

    public bool Import(IEnumerable<INetworkInformation> networkInformations, MultiLingualTexts multiLingualText)
    {
      List<INetworkInformation> networkInformationList = networkInformations.ToList();
      // In a fail-safe block every network must be LAD or FBD, compared case-insensitively;
      // otherwise nothing is imported and false is returned without logging. An empty list passes
      // this check and the method returns true.
      if (IsFailSafeBlock() && !networkInformationList.All((n) => String.Equals(n.Language, "LAD", OrdinalIgnoreCase) || String.Equals(n.Language, "FBD", OrdinalIgnoreCase)))
      {
        return false;
      }

      // The &= keeps importing the remaining networks after one fails, so each of them can log its
      // errors. The result is true only if every network succeeded.
      bool importedAllary = true;
      for (int index = 0; index < networkInformationList.Count; index++)
      {
        if (!ValidatePragmas(networkInformationList[index].PragmaContent))
        {
          return false;
        }

        importedAllary &= ImportNetwork(networkInformationList[index], index, multiLingualText);
      }

      return importedAllary;
    }

    private bool ImportNetwork(INetworkInformation network, int networkIndex, MultiLingualTexts multiLingualText)
    {
      // The compile unit is created before the title and comment are set, so a failing title
      // handler leaves the new unit in the block.
      ICompileUnit currentCompileUnit = GetOrAddCompileUnit(network.Language, networkIndex);

      if (!SetNetworkTitleAndComment(currentCompileUnit, network, multiLingualText))
      {
        return false;
      }

      return ImportNetworkContent(network, currentCompileUnit, multiLingualText);
    }

    private bool SetNetworkTitleAndComment(ICompileUnit compileUnit, INetworkInformation network, MultiLingualTexts multiLingualText)
    {
      INetworkTitleAndCommentHandler networkTitleAndCommentHandler = m_ImportFactory.CreateNetworkTitleAndCommentHandler(compileUnit, m_FeedbackLogger, m_ResourceFilepath);

      return networkTitleAndCommentHandler.SetNetworkTitleAndComment(network, multiLingualText);
    }

    private bool ImportNetworkContent(INetworkInformation network, ICompileUnit compileUnit, MultiLingualTexts multiLingualText)
    {
      // A null importer fails the network without any feedback logged here.
      INetworkImporter networkLanguageImporter = m_ImportFactory.CreateNetworkImporter(network.Language, m_IecplObject, m_FeedbackLogger, m_ResourceFilepath);

      if (networkLanguageImporter == null)
      {
        return false;
      }

      return networkLanguageImporter.Import(network, compileUnit, multiLingualText);
    }

    private ICompileUnit GetOrAddCompileUnit(string language, int networkIndex)
    {
      // This relies on the IECPL object also being an IBlock.
      ICompileUnitCollection compileUnits = (m_IecplObject as IBlock).CompileUnits;

      if (networkIndex == 0 && compileUnits.Count == 1)
      {
        // Delete default compile unit
        compileUnits.DeleteCompileUnitAt(0);
      }

      // The new unit is inserted at networkIndex but read back as the last element. That matches
      // only while networks arrive in order, so that networkIndex equals the unit count. For
      // example, network 0 after the delete inserts into an empty collection and returns index 0,
      // and network 1 inserts at 1 into a count of 1.
      AddEmptyCompileUnit(compileUnits, language, networkIndex);
      return compileUnits[compileUnits.Count - 1];
    }

    private void AddEmptyCompileUnit(ICompileUnitCollection compileUnits, string language, int networkIndex)
    {
      ProgrammingLanguage programmingLanguage = GetProgrammingLanguage(language);

      compileUnits.InsertNewCompileUnitAt(networkIndex, programmingLanguage);
    }

    private ProgrammingLanguage GetProgrammingLanguage(string language)
    {
      // In a fail-safe block "LAD" becomes "F_LAD" and maps to FailsafeLad; names already starting
      // with F_ are left alone.
      language = ResolveLanguageIfSafety(language);
      // Lookup is case-insensitive, so "lad" and "LAD" give the same language.
      var languageToProgLang = new Dictionary<string, ProgrammingLanguage>(StringComparer.OrdinalIgnoreCase)
      {
        { "LAD", ProgrammingLanguage.Lad },
        { "FBD", ProgrammingLanguage.Fbd },
        { "F_LAD", ProgrammingLanguage.FailsafeLad },
        { "F_FBD", ProgrammingLanguage.FailsafeFbd },
        { "BRIVOBEX" , ProgrammingLanguage.Brivobex }
      };

      if (!languageToProgLang.TryGetValue(language, out ProgrammingLanguage progLang))
      {
        // Unknown names, including F_BRIVOBEX, map to Undefined instead of throwing.
        return ProgrammingLanguage.Undefined;
      }

      return progLang;
    }

    private bool ValidatePragmas(string source)
    {
      IList<string> pragmaErrors = m_ImportFactory.CreateNetworkPragmaValidator().ValidatePragmas(source);
      if (pragmaErrors.Any())
      {
        LogNetworkPragmaErrors(pragmaErrors);
        return false;
      }

      return true;
    }

    private void LogNetworkPragmaErrors(IList<string> pragmaErrors)
    {
      foreach (var error in pragmaErrors)
      {
        m_FeedbackLogger.LogError("ImportTextLadSemanticError", new[] { error }, 0);
      }
    }

    private string ResolveLanguageIfSafety(string language)
    {
      if (IsFailSafeBlock() && !language.StartsWith("F_", OrdinalIgnoreCase))
      {
        return "F_" + language;
      }

      return language;
    }

    private bool IsFailSafeBlock()
    {
      // The cast assumes the IECPL object is a business logic object. A block without the
      // IFailSafe attribute set is treated as a standard block.
      var failSafe = ((IBusinessLogicObject)m_IecplObject).CoreObject.TryGetAttributeSet<IFailSafe>();
      if (failSafe == null)
      {
        return false;
      }

      // Either flag is enough to treat the block as fail-safe.
      return failSafe.IsFailSafe || failSafe.IsFailsafeCompliant;
    }
  }
}
