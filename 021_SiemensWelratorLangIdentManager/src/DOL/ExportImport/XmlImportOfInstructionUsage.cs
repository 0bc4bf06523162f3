/*
 * Applies instruction usage data read from XML to an Instruction ident. In a normal import each
 * usage entry is placed at its own network and UId location, and a usage is created there if
 * needed. That usage then gets template values, implementation details and the private compiler
 * selector. Copy/paste data in CopyPasteFormatVersion1 must carry exactly one usage, and its
 * template values are applied at the ident's single cross-reference location.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  internal class XmlImportOfInstructionUsage
  {
    internal void AddUsageInformationToInstructionIdent(Instruction instructionIdent, IdentXmlType identXmlData, ImportExportFlags flags)
    {

      if (((ImportExportFlags)flags).HasFlag(ImportExportFlags.CopyPasteFormatVersion1))
      {
        HandleInstructionUsageInCaseOfCopyPaste(instructionIdent, identXmlData);
      }
      else
      {
        AddInstructionUsageToIdent(instructionIdent, identXmlData);
      }
    }


    private void AddInstructionUsageToIdent(Instruction instructionIdent, IdentXmlType identXmlData)
    {
      // Access.Item must hold an InstructionXmlType; any other item makes the cast throw.
      var instructionXmlData = (InstructionXmlType)identXmlData.Access.Item;
      AddInstructionUsageToIdent(instructionIdent, instructionXmlData.IdentUsages);
    }

    private void AddInstructionUsageToIdent(Instruction instructionIdent, System.Collections.Generic.IDictionary<InstructionUsageKey, InstructionUsageValue> identUsages)
    {
      foreach (var identUsageEntry in identUsages)
      {
        var instructionUsage = GetInstructionUsage(instructionIdent, identUsageEntry.Key.NetId, identUsageEntry.Key.UId);

        SetTemplateParameter(instructionUsage, identUsageEntry.Value.TemplateValues);
        SetImplementationDetails(instructionUsage, identUsageEntry.Value.InstructionImplementationDetails);
        SetPrivateCompilerSelector(instructionUsage, identUsageEntry.Value.PrivateCompilerSelector);
      }
    }

    /// <summary>
    /// Gets the usage or creates it: if none exists at the location, one is added and the lookup
    /// runs again. For example, with no usage at net 5, UId 7, AddUsage(5, 7) runs and the second
    /// lookup returns the new usage.
    /// </summary>
    private static IInstructionUsage GetInstructionUsage(Instruction instructionIdent, int netId, int uId)
    {
      var instructionUsage = instructionIdent.GetInstructionUsageForLocation(netId, uId);

      if (instructionUsage != null)
      {
        return instructionUsage;
      }

      instructionIdent.InstructionUsages.AddUsage(netId, uId);
      return instructionIdent.GetInstructionUsageForLocation(netId, uId);
    }


    private void SetTemplateParameter(IInstructionUsage instructionUsage, System.Collections.Generic.IList<TemplateValue> templateValues)
    {
      instructionUsage.TemplateValueHandler.SetTemplateValues(templateValues);
    }

    private void SetImplementationDetails(IInstructionUsage usage, IInstructionImplementationDetails instructionImplementationDetails)
    {
      usage.InstructionImplementation.SetImplementationDetails(instructionImplementationDetails.Implementation,
                                                               instructionImplementationDetails.BlockNumber,
                                                               instructionImplementationDetails.OriginalPartName);
    }

    private void SetPrivateCompilerSelector(IInstructionUsage usage, string privateCompilerSelector)
    {
      usage.PrivateCompilerSelector.SetPrivateCompilerSelector(privateCompilerSelector);
    }

    private void HandleInstructionUsageInCaseOfCopyPaste(Instruction instructionIdent, IdentXmlType identXmlData)
    {
      var instructionXmlData = (InstructionXmlType)identXmlData.Access.Item;
      // Both counts must be exactly one, so an empty or multi-location payload throws
      // ArgumentOutOfRangeException before anything is changed.
      if (identXmlData.XRefLocations.Count != 1 || instructionXmlData.IdentUsages.Count != 1)
      {
        throw new ArgumentOutOfRangeException("identXmlData", "Copy/paste XML with more than one location");
      }

      SetIdentUsageWithNewLocation(instructionIdent, identXmlData, instructionXmlData);
    }

    /// <summary>
    /// The entry's own key is not used; its template values go to the usage found at
    /// XRefLocations[0], and no usage is added there. Implementation details and the compiler
    /// selector are left as they are.
    /// </summary>
    private void SetIdentUsageWithNewLocation(Instruction instructionIdent, IdentXmlType identXmlData, InstructionXmlType instructionXmlData)
    {
      foreach (var identUsageEntry in instructionXmlData.IdentUsages)
      {
        SetTemplateParameter(instructionIdent.GetInstructionUsageForLocation(identXmlData.XRefLocations[0].NetId, identXmlData.XRefLocations[0].UId),
                             identUsageEntry.Value.TemplateValues);
      }
    }
  }
}
