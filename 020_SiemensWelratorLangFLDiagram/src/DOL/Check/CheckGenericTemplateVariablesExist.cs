/*
 * Checks that the template names used by library parameters are defined by the instruction's
 * template parameters and, when asked, that each defined cardinality and type template is used.
 * Names are compared case-insensitively by lowercasing them with the invariant culture. Both Check
 * overloads feed CheckForInterface, which runs every stage and combines their results into one
 * boolean instead of throwing. The IInstruction overload checks for unused definitions only when
 * the required ES version major is above 11. The IFLDInstruction overload always does this check.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check
{
  internal class CheckGenericTemplateVariablesExist
  {
    public bool Check(IInstruction genericInterface)
    {
      if (genericInterface == null)
        throw new ArgumentNullException(nameof (genericInterface));
      ILibraryParameterInfo[] libraryParameterInfo = genericInterface.LibraryParameterInfo;
      IList<TemplateParameter> templateParameterInfo = genericInterface.TemplateParameterInfo;
      // For example, a version major of 12 turns on the defined-but-unused check, and 11 or 0
      // leaves it off.
      bool needsOrGivesBackVariantData = this.GetEsVersionNeededByInstruction(genericInterface) > 11;
      return CheckGenericTemplateVariablesExist.CheckForInterface((IList<ILibraryParameterInfo>) libraryParameterInfo, templateParameterInfo, needsOrGivesBackVariantData);
    }

    public bool Check(IFLDInstruction genericInterface)
    {
      if (genericInterface == null)
        throw new ArgumentNullException(nameof (genericInterface));
      IList<ILibraryParameterInfo> libraryParameterInfo = genericInterface.LibraryParameterInfo;
      IList<TemplateParameter> templateParameterInfo = genericInterface.TemplateParameterInfo;
      return CheckGenericTemplateVariablesExist.CheckForInterface(libraryParameterInfo, templateParameterInfo, true);
    }

    /// <summary>
    /// Each stage runs even when an earlier stage failed, and any failure makes the result false.
    /// The out collections are always assigned, so the later stages can use them whatever the
    /// earlier results were.
    /// </summary>
    private static bool CheckForInterface(
      IList<ILibraryParameterInfo> libParamInfos,
      IList<TemplateParameter> templateParameters,
      bool checkAllDefindTemplateParameters)
    {
      bool allPassed = true;
      IDictionary<string, TemplateParameter> cardNameToTemplateParameter;
      IDictionary<string, TemplateParameter> typeNameToTemplateParameter;
      IDictionary<string, TemplateParameter> operationNameToTemplateParameter;
      if (!CheckGenericTemplateVariablesExist.TryGetTemplateParametersFromTemplateParameterInfos(templateParameters, out cardNameToTemplateParameter, out typeNameToTemplateParameter, out operationNameToTemplateParameter))
        allPassed = false;
      IList<string> usedTemplateCardName;
      IList<string> usedTemplateTypeName;
      IList<string> usedTemplateOperationName;
      if (!CheckGenericTemplateVariablesExist.TryGetTemplateParametersFromLibraryParameterInfos(libParamInfos, out usedTemplateCardName, out usedTemplateTypeName, out usedTemplateOperationName))
        allPassed = false;
      if (!CheckGenericTemplateVariablesExist.CheckAllUsedTemplateParamtersHaveDefinitions(cardNameToTemplateParameter, typeNameToTemplateParameter, operationNameToTemplateParameter, usedTemplateCardName, usedTemplateTypeName, usedTemplateOperationName))
        allPassed = false;
      if (checkAllDefindTemplateParameters && !CheckGenericTemplateVariablesExist.CheckAllDefinedTemplateParametersAreUsed(cardNameToTemplateParameter, typeNameToTemplateParameter, usedTemplateCardName, usedTemplateTypeName))
        allPassed = false;
      return allPassed;
    }

    /// <summary>
    /// Returns 0 when IdentState shares any bit with the mask. Otherwise it uses the feature set's
    /// XML version major if that is below 12, and falls back to the library metadata's required ES
    /// version for the instruction's VersionId. For example, XML version 11.x gives 11, while XML
    /// version 13 or no XML version defers to the library metadata.
    /// </summary>
    private int GetEsVersionNeededByInstruction(IInstruction genericInterface)
    {
      if (genericInterface == null)
        throw new ArgumentNullException(nameof (genericInterface));
      if (((long) genericInterface.IdentState & 2181038082L) != 0L)
        return 0;
      VELVOTROInfo contextBl = ((ITargetInfoProvider) ((IIdent) genericInterface).IdentManager.ExternalContext.ContextBL)?.PLC;
      Version version = contextBl.GetFeatureSet<IFLGFeatureSet>()?.GetXmlVersion();
      return version != (Version) null && version.Major < 12 ? version.Major : contextBl.PlcLibrary.Meta.RequiredESVersion(genericInterface.VersionId).Major;
    }

    /// <summary>
    /// Sorts the template definitions into three dictionaries by kind, keyed by the lowercased
    /// name. An Undef entry marks the result as failed, but the loop goes on filling the
    /// dictionaries. Two definitions of the same kind whose names differ only in case make
    /// Dictionary.Add throw ArgumentException.
    /// </summary>
    private static bool TryGetTemplateParametersFromTemplateParameterInfos(
      IList<TemplateParameter> templateParameters,
      out IDictionary<string, TemplateParameter> cardNameToTemplateParameter,
      out IDictionary<string, TemplateParameter> typeNameToTemplateParameter,
      out IDictionary<string, TemplateParameter> operationNameToTemplateParameter)
    {
      bool succeeded = true;
      cardNameToTemplateParameter = (IDictionary<string, TemplateParameter>) new Dictionary<string, TemplateParameter>();
      typeNameToTemplateParameter = (IDictionary<string, TemplateParameter>) new Dictionary<string, TemplateParameter>();
      operationNameToTemplateParameter = (IDictionary<string, TemplateParameter>) new Dictionary<string, TemplateParameter>();
      foreach (TemplateParameter templateParameter in (IEnumerable<TemplateParameter>) templateParameters)
      {
        switch (templateParameter.Type)
        {
          case TemplateType.Cardinality:
            cardNameToTemplateParameter.Add(templateParameter.Name.ToLowerInvariant(), templateParameter);
            break;
          case TemplateType.Operation:
            operationNameToTemplateParameter.Add(templateParameter.Name.ToLowerInvariant(), templateParameter);
            break;
          case TemplateType.Type:
            typeNameToTemplateParameter.Add(templateParameter.Name.ToLowerInvariant(), templateParameter);
            break;
          case TemplateType.Undef:
            succeeded = false;
            break;
        }
      }
      return succeeded;
    }

    /// <summary>
    /// Collects the distinct lowercased cardinality and type names that the library parameters
    /// refer to. Null or empty references are skipped.
    /// </summary>
    private static bool TryGetTemplateParametersFromLibraryParameterInfos(
      IList<ILibraryParameterInfo> libParamInfos,
      out IList<string> usedTemplateCardName,
      out IList<string> usedTemplateTypeName,
      out IList<string> usedTemplateOperationName)
    {
      bool succeeded = true;
      usedTemplateCardName = (IList<string>) new List<string>();
      usedTemplateTypeName = (IList<string>) new List<string>();
      usedTemplateOperationName = (IList<string>) new List<string>();
      foreach (ILibraryParameterInfo libParamInfo in (IEnumerable<ILibraryParameterInfo>) libParamInfos)
      {
        // The Contains check uses the lowercased form, so "N" and "n" are recorded once.
        if (!string.IsNullOrEmpty(libParamInfo.TemplateReferenceCardinality) && !usedTemplateCardName.Contains(libParamInfo.TemplateReferenceCardinality.ToLowerInvariant()))
          usedTemplateCardName.Add(libParamInfo.TemplateReferenceCardinality.ToLowerInvariant());
        if (!string.IsNullOrEmpty(libParamInfo.TemplateReferenceType) && !usedTemplateTypeName.Contains(libParamInfo.TemplateReferenceType.ToLowerInvariant()))
          usedTemplateTypeName.Add(libParamInfo.TemplateReferenceType.ToLowerInvariant());
      }
      return succeeded;
    }

    private static bool CheckAllUsedTemplateParamtersHaveDefinitions(
      IDictionary<string, TemplateParameter> cardNameToTemplateParameter,
      IDictionary<string, TemplateParameter> typeNameToTemplateParameter,
      IDictionary<string, TemplateParameter> operationNameToTemplateParameter,
      IList<string> usedTemplateCardName,
      IList<string> usedTemplateTypeName,
      IList<string> usedTemplateOperationName)
    {
      // The && stops at the first kind that has an undefined name, so later kinds are not looked
      // at once one fails.
      return CheckGenericTemplateVariablesExist.CheckAllNamesFromListExistInDictionary(cardNameToTemplateParameter, usedTemplateCardName) && CheckGenericTemplateVariablesExist.CheckAllNamesFromListExistInDictionary(typeNameToTemplateParameter, usedTemplateTypeName) && CheckGenericTemplateVariablesExist.CheckAllNamesFromListExistInDictionary(operationNameToTemplateParameter, usedTemplateOperationName);
    }

    /// <summary>
    /// Goes through every used name without an early exit and returns false if any of them has no
    /// definition.
    /// </summary>
    private static bool CheckAllNamesFromListExistInDictionary(
      IDictionary<string, TemplateParameter> definition,
      IList<string> used)
    {
      bool allExist = true;
      foreach (string str in (IEnumerable<string>) used)
      {
        if (!definition.ContainsKey(str.ToLowerInvariant()))
          allExist = false;
      }
      return allExist;
    }

    /// <summary>
    /// Only cardinality and type definitions are checked here; operation definitions are not part
    /// of this test.
    /// </summary>
    private static bool CheckAllDefinedTemplateParametersAreUsed(
      IDictionary<string, TemplateParameter> cardNameToTemplateParameter,
      IDictionary<string, TemplateParameter> typeNameToTemplateParameter,
      IList<string> usedTemplateCardName,
      IList<string> usedTemplateTypeName)
    {
      return CheckGenericTemplateVariablesExist.CheckAllKeysFromDictionaryExistInList(cardNameToTemplateParameter, usedTemplateCardName) && CheckGenericTemplateVariablesExist.CheckAllKeysFromDictionaryExistInList(typeNameToTemplateParameter, usedTemplateTypeName);
    }

    private static bool CheckAllKeysFromDictionaryExistInList(
      IDictionary<string, TemplateParameter> dict,
      IList<string> usedNames)
    {
      bool allUsed = true;
      // The keys were lowercased when the dictionaries were filled, and the used names when they
      // were collected, so a plain Contains compares like with like. Each lookup scans the whole
      // list.
      foreach (string key in (IEnumerable<string>) dict.Keys)
      {
        if (!usedNames.Contains(key))
          allUsed = false;
      }
      return allUsed;
    }
  }
}
