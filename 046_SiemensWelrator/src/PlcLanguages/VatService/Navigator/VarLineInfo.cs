/*
 * Builds a read-only snapshot of one table line from its stored form: the operand name and
 * address, the display format, comments in every stored language, validity, the monitor and modify
 * triggers, and the user value formatted for display. The constructor fills everything in one
 * pass. For a line with a referenced ident, it either packs a 10-byte classic ANY pointer on
 * classic PLCs or looks up the runtime identifier, local identifier path and CRC through the tag's
 * business logic or structure items. If a lookup fails at any step, the defaults stay in place.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ReleaseManagement;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
// The framework's typed service lookup on a service provider (the member's structure item).
using static Siemens.Automation.Basics.ServiceProviderExtensions;

namespace Siemens.Welrator.PlcLanguages.VatService.Navigator
{
  /// <inheritdoc />
  internal class VarLineInfo : ILineInfo,
                               Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat.IVarLineInfo,
                               Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.IVarLineInfo
  {
    /// <inheritdoc />
    public string OperandName { get; }

    /// <inheritdoc />
    public string OperandAddress { get; }

    /// <inheritdoc />
    public string Format { get; }

    /// <inheritdoc />
    public string MonitorTrigger { get; private set; }

    /// <inheritdoc />
    public string ModifyTrigger { get; private set; }

    /// <inheritdoc />
    public string Value { get; private set; }

    /// <inheritdoc />
    public bool ValueCheckedState { get; private set; }

    /// <inheritdoc />
    public string Comment { get; }

    /// <inheritdoc />
    public IDictionary<CultureInfo, string> MultiLanguageComment { get; }

    /// <inheritdoc />
    public byte[] ClassicAnyPointer { get; }

    /// <inheritdoc />
    public uint RuntimeIdentifier { get; private set; }

    /// <inheritdoc />
    public uint[] LocalIdentifierPath { get; private set; }

    /// <inheritdoc />
    public uint LocalIdentifierCrc { get; private set; }

    /// <inheritdoc />
    public bool IsValid { get; }

    /// <summary>
    /// IsValid starts false. It becomes true for empty or comment lines, and when RefId is positive
    /// the validator's result replaces it, so even an empty or comment line with a reference takes
    /// the validator's verdict.
    /// </summary>
    public VarLineInfo(IIdentManager identManager,
                       IDebugDevice debugDevice,
                       bool isClassicPlc,
                       CultureInfo defaultLanguage,
                       IVarLineStorage storage,
                       Func<IIdent, string, bool> vatLineValidator)
    {
			// OperandName and OperandAddress stay null, not empty, when the stored strings are
			// null or empty.
			if (!string.IsNullOrEmpty(storage.DisplayTagString))
			{
				OperandName = storage.DisplayTagString;
			}

			if (!string.IsNullOrEmpty(storage.DisplayAddressString))
			{
				OperandAddress = storage.DisplayAddressString;
			}

			Format = storage.Format.ToString();

      if (storage.Comment != null)
      {
        // Comment holds only the default-language text, while MultiLanguageComment copies the text
        // of each culture that storage.Comment reports.
        Comment = storage.Comment[defaultLanguage];
        MultiLanguageComment = new Dictionary<CultureInfo, string>();
        var availableLanguages = storage.Comment.GetAllCultures();
        foreach (var language in availableLanguages)
        {
          MultiLanguageComment.Add(language, storage.Comment[language]);
        }
      }
      else
      {
        // Without a stored comment, Comment is empty but MultiLanguageComment is null, so readers
        // of the dictionary must handle null.
        Comment = string.Empty;
        MultiLanguageComment = null;
      }

      if (storage.IsEmpty || storage.IsCommentLine)
      {
        IsValid = true;
      }

      // A RefId of 0 or less means no referenced ident, so ClassicAnyPointer stays null and the
      // identifiers keep their zero or null defaults.
      if (storage.RefId > 0)
      {
        var ident = identManager.Get(storage.RefId);
        // The tag name wins over the address: name "Motor" with address "%M0.0" passes "Motor",
        // and if both are null the validator receives null.
        string operand = !string.IsNullOrEmpty(OperandName) ? OperandName : OperandAddress;
        IsValid = vatLineValidator(ident, operand);
        if (isClassicPlc)
        {
          // Only ISimpleAccess and IGlobalAccess idents yield an ANY pointer, and any other ident
          // leaves ClassicAnyPointer null.
          S7Any? anyPointer = null;
          if (ident is ISimpleAccess simpleAccess)
          {
            anyPointer = simpleAccess.GetClassicAnyPointer();
          }
          else if(ident is IGlobalAccess globalAccess)
          {
            anyPointer = globalAccess.GetClassicAnyPointer();
          }
          ClassicAnyPointer = this.ConvertToAnyPointerArray(anyPointer);
        }
        else
        {
          // Non-classic PLCs get the runtime identifier, LID path and CRC instead, and
          // ClassicAnyPointer stays null.
          ReadRidLidCrc(ident);
        }
      }

      // Now read value and trigger
      ReadValues(identManager, debugDevice, storage);
    }

    private void ReadValues(IIdentManager identManager, IDebugDevice debugDevice,
                            IVarLineStorage storage)
    {
      // The reset makes a missing monitor or user value storage come out as empty strings and
      // false rather than null.
      this.MonitorTrigger = string.Empty;
      this.ModifyTrigger = string.Empty;
      this.Value = string.Empty;
      this.ValueCheckedState = false;

      // The readers run in this order, and the last one that writes Value and ValueCheckedState
      // decides their final content.
      this.ReadMonitorValue(storage.MonitorValueStorage);
      this.ReadModifyValue(identManager, debugDevice, storage);
      this.ReadForceValue(identManager, debugDevice, storage);
    }

    private void ReadMonitorValue(IVarValueStorage monitorValueStorage)
    {
      if (monitorValueStorage != null)
      {
        this.MonitorTrigger = monitorValueStorage.TriggerName;
      }
    }

    /// <summary>
    /// Takes the modify trigger, the formatted value and the checked intention from the user value
    /// storage, and sets nothing when that storage is null.
    /// </summary>
    private void ReadModifyValue(IIdentManager identManager, IDebugDevice debugDevice, IVarLineStorage storage)
    {
      if (storage.UserValueStorage != null)
      {
        this.ModifyTrigger = storage.UserValueStorage.TriggerName;
        this.Value = GetFormattedValue(identManager, debugDevice, storage,
                                       storage.UserValueStorage);
        this.ValueCheckedState = storage.UserValueStorage.CheckedIntention;
      }
    }

    /// <summary>
    /// Writes Value and ValueCheckedState again from the user value storage and leaves
    /// ModifyTrigger as ReadModifyValue set it.
    /// </summary>
    private void ReadForceValue(IIdentManager identManager, IDebugDevice debugDevice, IVarLineStorage storage)
    {
      if (storage.UserValueStorage != null)
      {
        this.Value = GetFormattedValue(identManager, debugDevice, storage,
                                       storage.UserValueStorage);
        this.ValueCheckedState = storage.UserValueStorage.CheckedIntention;
      }
    }

    /// <summary>
    /// Packs the S7Any fields into 10 bytes with multi-byte fields most significant byte first:
    /// syntax id, data type, 16-bit count, 16-bit DB number, then 32-bit pointer. For example,
    /// count 0x0102 gives bytes 2 and 3 as 0x01 and 0x02, and Ptr 0x11223344 gives bytes 6 to 9 as
    /// 0x11, 0x22, 0x33 and 0x44. Each byte cast keeps only the low 8 bits.
    /// </summary>
    private byte[] ConvertToAnyPointerArray(S7Any? anyPointer)
    {
      if (!anyPointer.HasValue)
      {
        return null;
      }

      byte[] anyPointerArray = new byte[10];

      anyPointerArray[0] = anyPointer.Value.syntax_id;
      anyPointerArray[1] = anyPointer.Value.datatyp;
      anyPointerArray[2] = (byte)(anyPointer.Value.count >> 8);
      anyPointerArray[3] = (byte)anyPointer.Value.count;
      anyPointerArray[4] = (byte)(anyPointer.Value.pointer_val.DbNumber >> 8);
      anyPointerArray[5] = (byte)anyPointer.Value.pointer_val.DbNumber;
      anyPointerArray[6] = (byte)(anyPointer.Value.pointer_val.Ptr >> 24);
      anyPointerArray[7] = (byte)(anyPointer.Value.pointer_val.Ptr >> 16);
      anyPointerArray[8] = (byte)(anyPointer.Value.pointer_val.Ptr >> 8);
      anyPointerArray[9] = (byte)anyPointer.Value.pointer_val.Ptr;

      return anyPointerArray;
    }

    /// <summary>
    /// Three checks run before dispatching by access kind: the ident exists, it is an IOperand, and
    /// its type class is supported. If any check fails, the identifiers stay unset.
    /// </summary>
    private void ReadRidLidCrc(IIdent ident)
    {
      if (ident == null)
      {
        return;
      }

      var operand = ident as IOperand;
      if (operand == null)
      {
        return;
      }

      if (!VatValidationHelper.IsOperandTypeSupported(operand.Type.TypeClass, true))
      {
        return;
      }

      // Retrieve operand information as business logic object, this is necessary to retrieve rid and lid.
      if (ident is IStructuredTagAccess)
      {
        // IStructuredTagAccess is tested first because it is also accepted as ISimpleAccess, being
        // passed to LoadTagBusinessLogic. With the order reversed, a member access would get the
        // root tag's identifiers instead of the member's.
        ReadRidLidCrcStructuredTagAccess(ident as IStructuredTagAccess);
      }
      else if (ident is ISimpleAccess)
      {
        ReadRidLidCrcSimpleAccess(ident as ISimpleAccess);
      }
      else if (ident is IGlobalAccess)
      {
        ReadRidLidCrcGlobalAccess(ident as IGlobalAccess);
      }
    }

    /// <summary>
    /// For a member of a structured tag, finds the member's structure item inside the root tag's
    /// structure, so the identifiers belong to the member and not to the whole tag.
    /// </summary>
    private void ReadRidLidCrcStructuredTagAccess(IStructuredTagAccess sta)
    {
      if (sta == null)
      {
        return;
      }

      var tagBL = LoadTagBusinessLogic(sta);
      if (tagBL == null)
      {
        return;
      }

      var structureItem = LoadStructureItemFrom(sta);
      if (structureItem == null)
      {
        return;
      }

      var theMemberTagStructureItem = GetTheMemberTagStructureItem(tagBL, structureItem);

      LoadRidLidCrcFromStructureItem(theMemberTagStructureItem);
    }

    private void ReadRidLidCrcSimpleAccess(ISimpleAccess sa)
    {
      if (sa == null)
      {
        return;
      }

      var tagBL = LoadTagBusinessLogic(sa);
      if (tagBL == null)
      {
        return;
      }

      // A plain tag's identifiers come straight from its business logic object, with no structure
      // item lookup.
      this.RuntimeIdentifier = tagBL.RuntimeIdentifier;
      this.LocalIdentifierPath = tagBL.LocalIdentifierPath;
      this.LocalIdentifierCrc = tagBL.LocalIdentifierCrc;
    }

    private void ReadRidLidCrcGlobalAccess(IGlobalAccess ga)
    {
      if (ga == null)
      {
        return;
      }

      // A global access goes straight to its member's structure item, which is null for a missing
      // member or a partial array access.
      var structureItem = LoadStructureItemFrom(ga);
      LoadRidLidCrcFromStructureItem(structureItem);
    }

    /// <summary>
    /// Returns null when there is no tag reference or the reference is a TRef, and otherwise the
    /// business logic object obtained through VatUtilities.
    /// </summary>
    private IBLTag LoadTagBusinessLogic(ISimpleAccess sa)
    {
      if (sa.TagRef == null)
      {
        return null;
      }

      if (sa.TagRef.IsTRef)
      {
        return null;
      }

      var tagCO = sa.TagRef;
      return VatUtilities.GetTagBusinessLogicFromTagCoreObject(tagCO);
    }

    private IStructureItem GetTheMemberTagStructureItem(IBLTag blRootTag,
                                                            IStructureItem udtElement)
    {
      // The element's name path is resolved relative to the root tag's IStructureRoot, and a null
      // path, a missing root or a failed resolution all give null.
      var elementNamePath = udtElement.GetNamePath();
      if (elementNamePath == null)
      {
        return null;
      }
      var structureRoot = ((IServiceProvider)blRootTag).GetService(typeof(IStructureRoot)) as IStructureRoot;
      if (structureRoot == null)
      {
        return null;
      }

      if (!structureRoot.TryResolveRelativeNamePath(elementNamePath, out var tagStructureItem))
      {
        return null;
      }

      return tagStructureItem;
    }

    private IStructureItem LoadStructureItemFrom(ISimaticStorage operand)
    {
      var member = operand.GetMember();
      if (member == null)
      {
        return null;
      }

      // Partial array accesses get no structure item, so they end up without identifiers.
      if (member.IsPartialArrayAccess())
      {
        return null;
      }

      return member.GetService<IStructureItem>();
    }

    /// <summary>
    /// The three identifier properties are written together only after every check passes, so they
    /// are either all set here or all left at their previous values.
    /// </summary>
    private void LoadRidLidCrcFromStructureItem(IStructureItem structureItem)
    {
      if (structureItem == null)
      {
        return;
      }

      if (structureItem.AbsoluteAddress == null)
      {
        return; // Avoid unhandled exception (PLCLQ-14220)
      }

      if (!structureItem.AbsoluteAddress.IsValidTypeSafeAddress)
      {
        return;
      }

      var typeSafeAddress = structureItem.AbsoluteAddress.TypeSafeAddress;
      if (typeSafeAddress == null)
      {
        return;
      }

      var localIdentifierPath = typeSafeAddress.LidPath;
      if (localIdentifierPath == null)
      {
        return;
      }

      this.RuntimeIdentifier = typeSafeAddress.Rid;
      this.LocalIdentifierPath = localIdentifierPath.ToArray();
      this.LocalIdentifierCrc = typeSafeAddress.CRC;
    }

    /// <summary>
    /// Resolves the line operand and the value constant from their RefIds. With a constant, it
    /// creates a debug value, attaches the operand's data address only when the operand is valid,
    /// its type is supported and IsFitForDataAddress returns null, and renders the value in the
    /// line's format.
    /// </summary>
    private string GetFormattedValue(IIdentManager identManager, IDebugDevice debugDevice, IVarLineStorage lineStorage, IVarValueStorage valueStorage)
    {
      ISimaticStorage operand = null;

      if (lineStorage.RefId > 0)
      {
        operand = identManager.Get(lineStorage.RefId) as ISimaticStorage;
      }

      // A value RefId that does not resolve to an IConstant falls back to the input string.
      var constant = valueStorage.RefId > 0 ? identManager.Get(valueStorage.RefId) as IConstant : null;
      if (constant != null)
      {
        using (var debugValue = debugDevice.CreateDebugValue(constant))
        {
          IDebugDataAddress debugDataAddress = null;
          if (operand != null && operand.IsValid() &&
              VatValidator.IsOperandTypeSupported(operand.Type.TypeClass))
          {
            debugDataAddress = debugDevice.CreateDataAddress(operand);
            // A non-null result leaves the value unattached, so it is still formatted but without
            // the operand's address.
            if (debugValue.IsFitForDataAddress(debugDataAddress) == null)
            {
              debugValue.AttachDataAddress(debugDataAddress);
            }
          }

          debugValue.OutputFormat = lineStorage.Format;
          string formattedValue = debugValue.OutputString;

          // The data address is disposed only after OutputString has been read, and the using
          // block disposes the debug value itself.
          if (debugDataAddress != null)
          {
            debugDataAddress.Dispose();
          }

          return formattedValue;
        }
      }

      // When the ident cannot be found (for example when deleting the symbol), the input string serves as formatted value
      return valueStorage.InputString ?? string.Empty;
    }
  }
}
