using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
  /// <summary>
  /// Defines how to check the given instruction for compatible version changes.
  /// <para>
  /// internal.
  /// </para>
  /// </summary>
  internal class InstructionCheck
  {
    #region Fields

    /// <summary>
    /// The instruction ident that should be checked.
    /// </summary>
    private readonly IInstructionPrivate m_InstructionIdent;

    /// <summary>
    /// The library element service for instruction idents.
    /// </summary>
    private ILibraryElementServicesPrivate m_LibraryElementServices;

    /// <summary>
    /// Helper class to check library version.
    /// </summary>
    private readonly ILibraryVersionChecker m_LibraryVersionChecker;

    #endregion //Fields

    #region Members

    /// <summary>
    /// Gets the library element services.
    /// </summary>
    /// <value>
    /// The library element services.
    /// </value>
    private ILibraryElementServicesPrivate LibraryElementServices
    {
      get
      {
        return m_LibraryElementServices ?? (m_LibraryElementServices = m_InstructionIdent.LibElementServices);
      }
    }

    #endregion //Members

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref = "InstructionCheck" /> class.
    /// </summary>
    /// <param name = "instructionIdent">The instruction check.</param>
    /// <param name = "libraryVersionChecker">Version checkerfor libary.</param>
    internal InstructionCheck(IInstructionPrivate instructionIdent, ILibraryVersionChecker libraryVersionChecker)
    {
      m_InstructionIdent = instructionIdent;
      m_LibraryVersionChecker = libraryVersionChecker;
    }

    #endregion //Constructor

    #region Methods

    /// <summary>
    /// Checks internal.
    /// </summary>
    internal void CheckInternal()
    {
      // Online instructions are never checked, and their temporary state is not reset.
      if (m_InstructionIdent.BaseIdentManagerPrivate.HasOnlineParent)
      {
        return;
      }

      // The state is reset before the link check, so an unlinked instruction ends up with
      // NoAdaptionNeeded.
      m_InstructionIdent.TempIdentState = IdentStates.NoAdaptionNeeded;
      if (!m_InstructionIdent.CheckLinkToLibProxy())
      {
        return;
      }

      // A fail-safe mismatch sets IDDescriptionHasChanged, but CheckLibraryVersion runs later and
      // overwrites the whole state, so this flag does not reach the final result.
      if (WrongFailsafeLinkage())
      {
        m_InstructionIdent.TempIdentState = IdentStates.IDDescriptionHasChanged;
      }

      // Order matters: the version check overwrites the forbidden-call state, and the library part
      // check then builds on the version result.
      CheckForCustomerForbiddenCall();
      CheckLibraryVersion();
      CheckLibraryParts();
      CheckSymbolInformation();
    }

    /// <summary>
    /// Checks the symbol information.
    /// </summary>
    private void CheckSymbolInformation()
    {
      string currentVersionGuid = LibraryElementServices.GetCurrentVersionGuidString();
      string identVersionGuid = LibraryElementServices.GetVersionIdOfLinkedProxy().ToString();

      // Symbol information is compared only when both version GUIDs are present and differ,
      // ignoring case.
      if (currentVersionGuid.IsNotNullOrEmpty() &&
          identVersionGuid.IsNotNullOrEmpty() &&
          !currentVersionGuid.Equals(identVersionGuid, StringComparison.InvariantCultureIgnoreCase))
      {
        // Flags are OR-ed in, so modification flags set earlier are kept.
        m_InstructionIdent.IdentModifiedState |=
          PLCLibrarySymbolInformation.CheckSymbolInformationValues(
            m_InstructionIdent.IdentManager.Target,
            m_InstructionIdent.LibElementServices.LibraryService,
            identVersionGuid,
            currentVersionGuid);
      }
    }

    /// <summary>
    ///     Checks whether the instructiun ident is still callable for the given block.
    /// </summary>
    private void CheckForCustomerForbiddenCall()
    {
      if (LibraryElementServices.IsCostumerForbiddenInstructionCall())
      {
        m_InstructionIdent.TempIdentState = IdentStates.CustomerForbiddenCall;
      }
    }

    /// <summary>
    /// Checks the libary version.
    /// </summary>
    private void CheckLibraryVersion()
    {
      m_InstructionIdent.TempIdentState = m_LibraryVersionChecker.CheckForCompatibleLibraryVersion();
    }

    /// <summary>
    ///     Does the library instruction fail-safe linkage fit to the PLC type (F/S)?
    /// </summary>
    /// <returns>True if a failsafe pou uses a non-failsafe instruction and vice versa.</returns>
    private bool WrongFailsafeLinkage()
    {
      VELVOTROLibraryElement libPlcType = LibraryElementServices.GetPlcType();

      // Without a PLC type element there is no basis for comparing, so the linkage counts as
      // correct.
      if (libPlcType == null)
      {
        return false;
      }

      bool isFailSafeLibElement =
        PLCLibraryUtilities.GetType(libPlcType.CoreObject).Equals("F");

      IBlock currentBlock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(
        m_InstructionIdent.IdentManager.ExternalContext.ContextObject) as IBlock;

      // A missing business logic block counts as non-fail-safe, so an "F" library element then
      // counts as a mismatch.
      bool currentPouIsFailsafe = (currentBlock != null && IecplUtilitiesFacade.Instance.IsFailsafeBlock(currentBlock));

      return (isFailSafeLibElement != currentPouIsFailsafe);
    }

    /// <summary>
    /// Checks the library parts only if we still need to check them.
    /// </summary>
    private void CheckLibraryParts()
    {
      if (AreLibraryPartsStillValid())
      {
        return;
      }

      // If no problem was found, SleepLibraryPart becomes the only state; otherwise it is added
      // next to the problem already found.
      if (m_InstructionIdent.TempIdentState == IdentStates.IdentGuidIsUpToDate)
      {
        // all other checks do not detect any problem, therefore sleeping state
        // regarding to library parts is set
        m_InstructionIdent.TempIdentState = IdentStates.SleepLibraryPart;
      }
      else
      {
        // if we already have a problem detected, we only mark this flag
        // to be restored later
        m_InstructionIdent.TempIdentState |= IdentStates.SleepLibraryPart;
      }
    }

    /// <summary>
    /// Checks whether the library parts are still valid or not.
    /// </summary>
    /// <returns>Possible library parts are valid or not.</returns>
    private bool AreLibraryPartsStillValid()
    {
      ICoreObject connectedTarget = m_InstructionIdent.GetTarget();
      if (connectedTarget == null || connectedTarget.IsTRef)
      {
        // With an unlinked target there is nothing to compare yet, so the parts count as valid.
        return true; // Target might not yet be linked
      }

      ICoreObject instructionProxy = GetInstructionProxy();
      if (instructionProxy == null || instructionProxy.IsTRef)
      {
        return true; // Instruction might not yet be linked
      }

      // A single invalid location makes all library parts invalid; with no locations they count as
      // valid.
      foreach (CrossRefLocation xRefLocation in m_InstructionIdent.Locations)
      {
        if (!CheckLibPartForLocation(xRefLocation, instructionProxy))
        {
          return false; // one location is not valid
        }
      }

      return true; // all locations are valid
    }

    /// <summary>
    /// Gets the instruction proxy.
    /// </summary>
    /// <returns>Returns the instruction proxy.</returns>
    private ICoreObject GetInstructionProxy()
    {
      return (m_InstructionIdent as IInstructionInternal).GetLinkedLibraryProxy();
    }

    /// <summary>
    /// Checks the library part for an xRef location.
    /// </summary>
    /// <param name="xRef">The xRef location.</param>
    /// <param name="libraryProxy">The library proxy.</param>
    /// <returns>Returns true if the library part for the given xRef is still valid.</returns>
    private bool CheckLibPartForLocation(CrossRefLocation xRef, ICoreObject libraryProxy)
    {
      //search for instruction usage
      IInstructionImplementationDetails implementationDetails =
        m_InstructionIdent.GetInstructionUsageForLocation(xRef.NetId, xRef.UId)?.InstructionImplementation.GetImplementationDetails();

      // if the implementation is no block we have no library part
      // therefore it can be not invalid
      if ((implementationDetails == null) || (!implementationDetails.Implementation.IsImplementedByBlock()))
      {
        // Without implementation details no usage was found, so there is no library part either.
        return true;
      }

      ICoreObject libPart = GetPartByName(libraryProxy, implementationDetails);

      return IsSavedPartInformationStillValid(libPart, implementationDetails);
    }

    /// <summary>
    /// Gets the part that fits to the given libray proxy.
    /// </summary>
    /// <param name="libraryProxy">The libray proxy.</param>
    /// <param name="implementationDetails">Implementation details.</param>
    /// <returns>Returns the matching part.</returns>
    private ICoreObject GetPartByName(
      ICoreObject libraryProxy,
      IInstructionImplementationDetails implementationDetails)
    {
      // Reads the cached field directly, so it depends on LibraryElementServices having been read
      // already in this check.
      return
        m_LibraryElementServices.LibraryService.GetPartFromPnvInstructionProxy(
          libraryProxy,
          implementationDetails.OriginalPartName,
          m_InstructionIdent.GetTarget());
    }

    /// <summary>
    /// Checks whether all the relevant information of the library part has changed.
    /// </summary>
    /// <param name="libPart">The library part.</param>
    /// <param name="implementationDetails">The information of saved part.</param>
    /// <returns>Returns true, if the saved part is equals to the given library part.</returns>
    private bool IsSavedPartInformationStillValid(
      ICoreObject libPart,
      IInstructionImplementationDetails implementationDetails)
    {
      if (libPart == null)
      {
        return false;
      }

      IIECPLObject part = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(libPart) as IIECPLObject;

      if (part == null)
      {
        // A library part without business logic cannot be compared, so it is treated as an error
        // instead of returning false.
        throw new IdentManagerException("Block without BusinessLogic");
      }

      // Valid only if both the block type and the block number still match the saved details.
      return ((part.Blocktype == implementationDetails.Implementation.ToBlockType())
        && (part.Number == implementationDetails.BlockNumber));
    }

    #endregion // Methods
  }
}
