/*
 * Resolves instruction data to an instruction ident. Without a location a temporary built-in
 * instruction is tried first; otherwise, or if that gives nothing, the instruction is looked up in
 * the PLC library by name and optional version. When nothing is found, the error tells a version
 * mismatch apart from a missing instruction. A found ident is checked for the unknown-but-used
 * flag, the requested version and the ENO deactivatable setting. Any mismatch removes its
 * cross-reference and puts the expected value into IdentDataError.
 */
using System;

using Siemens.Automation.Utilities;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using IdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Impl
{
  internal class FactoryForInstructionIdentEOM: FactoryForIdentEOMBase
  {
    public FactoryForInstructionIdentEOM(FactoryForIdentsEOMDependency dependency, Func<IIdentDataEOM, CrossRefLocation?, IIdentFactoryResult> tryCreateIdent)
      : base(dependency, tryCreateIdent)
    {
    }

    private IInstruction CreateTempBuiltInInstruction(string buildInName)
    {
      return IdentManager.IdentFactory.CreateTempBuiltInInstruction(buildInName);
    }

    /// <summary>
    /// Returns null when no library element matches, leaving the choice of error to the caller.
    /// </summary>
    private IIdent CreateInstruction(IdentFactoryResult result, CrossRefLocation? location)
    {
      var identData = result.IdentDataSource;

      var instructionName = identData.Instruction.Name;
      var version = identData.Instruction.Version;
      var element = SearchElement(instructionName, version);

      IIdent result2 = null;
      if (element != null)
        result2 = IdentManager.IdentFactory.CreateInstruction(location, element.CoreObject);

      return result2;
    }

    /// <summary>
    /// Looks up the plain name when no version is given, otherwise the versioned lookup name, for
    /// the controller target of the code block's PLC.
    /// </summary>
    private VELVOTROLibraryElement SearchElement(string name, string elementVersion = null)
    {
      var lookupName = GetLookupName(name, elementVersion);
      return LibService.FindPlcLibraryElement(lookupName, Target.ControllerTarget, LibraryNamespace);
    }

    /// <summary>
    /// The prefix check ignores case but keeps the original text: name X with version 1.0 gives
    /// DVER:X:V1.0, with v2 gives DVER:X:v2, and with an empty or null version gives just X.
    /// </summary>
    private static string GetLookupName(string name, string elementVersion)
    {
      var lookupName = name;
      if (!string.IsNullOrEmpty(elementVersion))
      {
        var version = elementVersion.ToUpperInvariant().StartsWith("V") ? elementVersion : $"V{elementVersion}";
        lookupName = $"DVER:{name}:{version}";
      }

      return lookupName;
    }

    public void TryCreateInstructionIdent(IdentFactoryResult result, CrossRefLocation? location)
    {
      var name = result.IdentDataSource.Instruction.Name;

      if (!string.IsNullOrWhiteSpace(name))
      {
        // Only a call without a location tries the built-in form first.
        if (!location.HasValue)
          result.Ident = CreateTempBuiltInInstruction(name);

        if (result.Ident == null)
          result.Ident = CreateInstruction(result, location);

        if (result.Ident == null)
        {
          // A requested version that fails while the bare name resolves counts as a version
          // mismatch; anything else counts as not found.
          if (InstructionIsUsableWithDifferentVersion(result, name))
          {
            result.ErrorKind = ErrorKindIdentData.InstructionVersionMissmatch;
          }
          else
          {
            result.ErrorKind = ErrorKindIdentData.InstructionNotFound;
          }
        }
        else if (result.Ident != null && result.Ident.IdentState.HasFlag(IdentState.IsUnknownButUsed))
        {
          //If there was not instruction found the instruction ident must be deleted.
          result.ErrorKind = ErrorKindIdentData.InstructionNotFound;

          var ident = result.Ident;

          // With a location only that location is removed; without one the whole reference is
          // deleted.
          if (location.HasValue)
            ident.DeleteLocation(location.Value.NetId, location.Value.UId);
          else
            ident.DeleteReference();
        }
        else
        {
          var version = result.IdentDataSource.Instruction.Version;

          if (result.Ident is IInstruction && !string.IsNullOrWhiteSpace(version))
          {
            var instruction = (IInstructionInternal)result.Ident;
            // Normalized as in GetLookupName and compared ignoring case, so 1.0 in the text
            // matches V1.0 from the library.
            var instrVersion = version.ToUpperInvariant().StartsWith("V") ? version : $"V{version}";
            var foundVersion = instruction.LibraryElementServices.DisplayVersion;

            //Check if the instruction has the version defined in text.
            if (!string.Equals(instrVersion, foundVersion, StringComparison.InvariantCultureIgnoreCase))
            {
              //If not delete the instruction and create an instruction with the found version.
              if (location.HasValue)
                instruction.DeleteLocation(location.Value.NetId, location.Value.UId);
              else
                instruction.DeleteReference();

              // The error data carries only the version found in the library.
              FactoryForIdentDataEOM.TryCreateInstructionData(null, foundVersion, null, null, null, out var identData);

              result.IdentDataError = identData;
              result.ErrorKind = ErrorKindIdentData.InstructionVersionMissmatch;
              DeleteIdentOnError(result, location);
            }
          }

          if (result.Ident is IInstruction)
          {
            //Check if the instruction has the correct eno must be deactivatable flag set.
            if (result.IdentDataSource?.Instruction?.EnoIsDeactivateable.HasValue == true)
            {
              var textValue = result.IdentDataSource.Instruction.EnoIsDeactivateable.Value;
              var instrValue = ((IInstructionInternal)result.Ident).LibraryElementServices.EnoIsDeactivateable;

              if (textValue != instrValue)
              {
                // The error data carries the instruction's own ENO setting in place of the text
                // value.
                FactoryForIdentDataEOM.TryCreateInstructionData(null, null, instrValue, null, null, out var identData);

                result.IdentDataError = identData;
                result.ErrorKind = ErrorKindIdentData.InstructionEnoIsDeactivateableMissmatch;
                DeleteIdentOnError(result, location);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// True only when a version was requested and the name resolves without any version.
    /// </summary>
    private bool InstructionIsUsableWithDifferentVersion(IdentFactoryResult result, string instructionName)
    {
      var isUsable = false;

      if (string.IsNullOrWhiteSpace(result?.IdentDataSource?.Instruction?.Version) == false &&
          SearchElement(instructionName) != null)
        isUsable = true;

      return isUsable;
    }
  }
}
