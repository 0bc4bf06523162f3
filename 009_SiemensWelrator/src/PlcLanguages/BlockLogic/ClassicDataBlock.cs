using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ModelCodeConversion;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Xml;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.DomainServices.Interfaces.Workflow;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.Opns.ObjectModel.Data.Types;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IPI.Interfaces;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Packages.Enums;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Workflow.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Regenerate;
using Siemens.Welrator.PlcLanguages.BlockLogic.Utility;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.PLInternal.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
  using Siemens.Welrator.Lang.BlockHandling.DOLInternal;
  using Siemens.Welrator.PlcLanguages.PLInterface;

  internal sealed class ClassicDataBlock : DataBlockBase, IClassicBlockHeader, IPropertyDirectAccess, IPropertyContainerExtender, IPropertyContainerForwarder, IServiceProvider, IBrowsable
  {
    /// <summary>
    /// Contains the 'classic' eLB.
    /// </summary>
    private ClassicLoadableBinary m_LoadableBinary;

    /// <summary>
    /// The classic block regenerator.
    /// </summary>
    private IRegenerateClassicBlock m_RegenerateClassicBlock;

    internal ClassicDataBlock(ICoreObject coreObject, int serviceCookie) :
      base(coreObject, serviceCookie, false)
    {
      // nothing to do
    }

    protected override ExpandoAttributeSet InitExpandInformation()
    {
      var expandoAttributeSet = base.InitExpandInformation();
      // These attributes must be registered before GetBlockAttribute or SetBlockAttribute can use
      // them.
      expandoAttributeSet.AddAttribute(BlockAttribute.Compiled);
      expandoAttributeSet.AddAttribute(BlockAttribute.Standard);
      expandoAttributeSet.AddAttribute(BlockAttribute.KnowHowProtect);
      expandoAttributeSet.AddAttribute(BlockAttribute.ReadOnly);
      expandoAttributeSet.AddAttribute(BlockAttribute.NonKNOW);
      expandoAttributeSet.AddAttribute(BlockAttribute.NotRetain);
      expandoAttributeSet.AddAttribute(BlockAttribute.Unlinked);
      expandoAttributeSet.AddAttribute(BlockAttribute.SystemRevisionNumber);
      expandoAttributeSet.AddAttribute(BlockAttribute.MakeBlock);
      expandoAttributeSet.AddAttribute(BlockAttribute.ForceRenumber);
      return expandoAttributeSet;
    }

    /// <summary>
    /// Disposes all resources held by the instance.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // The binary is released here and the reference cleared, so a later access creates a fresh
      // one.
      m_LoadableBinary?.Dispose();
      m_LoadableBinary = null;

      base.Dispose(disposing);
    }

    /// <summary>
    /// Gets the type of the block
    /// </summary>
    BlockClass IClassicBlockHeader.Type
    {
      get
      {
        return Blocktype;
      }
    }

    /// <summary>
    /// Gets the language of the block
    /// </summary>
    ProgrammingLanguage IClassicBlockHeader.Language
    {
      get
      {
        return Language;
      }
    }

    /// <summary>
    /// Gets the LastModified of the block
    /// </summary>
    DateTime IClassicBlockHeader.LastModified
    {
      get
      {
        return TimestampData.CodeModified;
      }
    }

    /// <summary>
    /// Gets the LastModifiedInterface of the block
    /// </summary>
    DateTime IClassicBlockHeader.LastModifiedInterface
    {
      get
      {
        return TimestampData.InterfaceModified;
      }
    }

    /// <summary>
    /// Gets the block password
    /// </summary>
    int IClassicBlockHeader.Password
    {
      get
      {
        // System write protection and know-how protection both report 3, which is bits 0 and 1.
        // These are the same two bits that PostActivateKhpSpecific sets in the binary. Every other
        // mode reports 0.
        if (ICoreAttributes.Protection == ProtectionMode.SystemWriteProtection
            || ICoreAttributes.Protection == ProtectionMode.KnowHowProtection)
        {
          return 3;
        }

        return 0;
      }
    }

    /// <summary>
    /// Gets the header of the block author
    /// </summary>
    byte[] IClassicBlockHeader.HeaderAuthor
    {
      get
      {
        return System.Text.Encoding.UTF8.GetBytes(Header.Author);
      }
    }

    /// <summary>
    /// Gets the header of the block family
    /// </summary>
    byte[] IClassicBlockHeader.HeaderFamily
    {
      get
      {
        return System.Text.Encoding.UTF8.GetBytes(Header.Family);
      }
    }

    /// <summary>
    /// Gets the header of the block name
    /// </summary>
    byte[] IClassicBlockHeader.HeaderName
    {
      get
      {
        return System.Text.Encoding.UTF8.GetBytes(Header.HeaderName);
      }
    }

    /// <summary>
    /// Gets the header of the block version
    /// </summary>
    string IClassicBlockHeader.HeaderVersion
    {
      get
      {
        return Header.Version;
      }
    }

    /// <summary>
    /// Block attributes as bit mask.
    /// </summary>
    public byte BitAttributes
    {
      get
      {
        // Bit 0 starts set and is cleared only for compiled blocks. Compiled resets the whole byte
        // to 0 before the other bits are ORed in. Bit 3 is ReadOnly, bit 1 Standard, bit 2
        // KnowHowProtect, bit 5 NotRetain and bit 6 Unlinked. Example: a block that is not
        // compiled, with ReadOnly and Standard set, gives 1 | 8 | 2 = 11 (0x0B). A compiled block
        // with KnowHowProtect gives 4.
        byte result = 1;
        if (GetBlockAttribute(BlockAttribute.Compiled))
        {
          result = 0;
        }

        if (GetBlockAttribute(BlockAttribute.ReadOnly))
        {
          result |= 1 << 3;
        }

        if (GetBlockAttribute(BlockAttribute.Standard))
        {
          result |= 1 << 1;
        }

        if (GetBlockAttribute(BlockAttribute.KnowHowProtect))
        {
          result |= 1 << 2;
        }

        if (GetBlockAttribute(BlockAttribute.Unlinked))
        {
          result |= 1 << 6;
        }

        if (GetBlockAttribute(BlockAttribute.NotRetain))
        {
          result |= 1 << 5;
        }

        return result;
      }
    }

    /// <summary>
    /// SystemRevisionNumber as bit mask.
    /// </summary>
    public byte SystemRevisionnumber
    {
      get
      {
        // Bit 0 is always set here. The attribute only adds bit 7, so the result is either 1 or
        // 129 (0x81).
        byte result = 1;
        if (GetBlockAttribute(BlockAttribute.SystemRevisionNumber))
        {
          result |= 1 << 7;
        }

        return result;
      }
    }

    /// <summary>
    /// LddLength of the data block: 1 if the attribute is set, otherwise 0.
    /// </summary>
    public ushort LddLength
    {
      get
      {
        // The result is only ever 0 or 1, taken from the MakeBlock attribute.
        long value = GetBlockAttribute(BlockAttribute.MakeBlock) ? 1 : 0;
        return (ushort)value;
      }
    }

    /// <summary>
    /// Instatiates a classic eLB if none exists
    /// and raises a flip event to mark the operation.
    /// </summary>
    /// <returns>A valid instance that contains the new classic eLB.</returns>
    public override IBaseLoadableBinary GetOrCreateLoadableBinary()
    {
      // An invalid binary is replaced with a new one created with the flag set to true. This
      // method therefore never returns the invalid instance.
      if (m_LoadableBinary == null || (m_LoadableBinary.IsValid == false))
      {
        m_LoadableBinary = new ClassicLoadableBinary(this, true);
      }

      return m_LoadableBinary;
    }

    /// <summary>
    /// Instantiates a classic eLB if none exists
    /// does never raises a flip event to mark the operation.
    /// </summary>
    public override IBaseLoadableBinary LoadableBinary
    {
      get
      {
        // This getter creates with the flag false. When the binary is invalid it drops the cached
        // instance and returns null, so every caller must handle null.
        if (m_LoadableBinary == null)
        {
          m_LoadableBinary = new ClassicLoadableBinary(this, false);
        }

        if (m_LoadableBinary.IsValid)
        {
          return m_LoadableBinary;
        }

        m_LoadableBinary = null;
        return null;
      }
    }

    /// <summary>
    /// Gets a certain langauge service by its name.
    /// </summary>
    /// <param name="serviceName">The service required.</param>
    /// <returns>A language service object.</returns>
    public override object GetLanguageService(string serviceName)
    {
      if (serviceName == typeof(IRegenerateClassicBlock).FullName)
      {
        // The regenerator is created once on first request and then reused.
        return m_RegenerateClassicBlock ?? (m_RegenerateClassicBlock = new RegenerateClassicBlock(this));
      }

      return base.GetLanguageService(serviceName);
    }

    /// <summary>
    /// Set property without triggering notification on attribute change.
    /// WARNING : Do not use this method outside of Enumeration state or Undo/Rollback/Restore/Redo
    /// </summary>
    /// <param name="attribute">name of the attribute to set</param>
    /// <param name="value">value of the attribute to set</param>
    void IPropertyDirectAccess.SetValueWithoutCommand(string attribute, object value)
    {
      // Null values are ignored for every attribute, so this path cannot clear a property.
      if (value == null)
      {
        return;
      }

      switch (attribute)
      {
        // Only "Name" leaves the switch and reaches the timestamp handling below. Every other case
        // returns.
        case "Name":
          break;

        case "Standard":
          Debug.Assert(value != null);
          if (Block.EvalToBool(value, out bool standard))
          {
            SetBlockAttribute(BlockAttribute.Standard, standard);
          }

          return;

        case "Number":
          SetNumberByProperty(value);
          return;

        case "ForceSystemProtection":
          EnableKnowHowProtection(ProtectionMode.KnowHowProtection, (SecureString)value);
          return;
        case "IsWriteProtectedInAS":
          Debug.Assert(value != null);
          if (!Block.EvalToBool(value, out bool isWriteProtected))
          {
            return;
          }

          // The general fingerprint is invalidated before the MakeBlock attribute changes.
          CoreObject.InvalidateFingerprint(FingerprintId.General);
          SetBlockAttribute(BlockAttribute.MakeBlock, isWriteProtected);
          SetMakeBlock(false);
          return;
        default:
          base.SetValueWithoutCommand(attribute, value);
          return;
      }

      /////////////////////////////////
      // Only property "Name" requires the following code.
      /////////////////////////////////

      // Cache the Last CodeModified Time stamp.
      var oldDateTime = TimeStamps.CodeModified;

      // Now set the property
      base.SetValueWithoutCommand(attribute, value);

      // Read the new value.
      if (TimeStamps.CodeModified == oldDateTime)
      {
        return;
      }

      // Timestamp has been updated, also need to update the eLB
      if (LoadableBinary is ClassicLoadableBinary binary)
      {
        binary.SetLastModified(TimeStamps.CodeModified);
        binary.SetLastModifiedInterface(TimeStamps.InterfaceModified);
        FirePropertyChangedEvent("", "LoadableBinary");
      }

      CoreObject.InvalidateFingerprint(FingerprintId.General);
    }

    /// <summary>
    /// Change the block number physically.
    /// </summary>
    /// <param name="newNumber">new block number</param>
    /// <param name="oldNumber">old block number</param>
    protected override void ChangeNumber(int newNumber, int oldNumber)
    {
      // The change state is read before the base renumber and written back into CompileArtifacts
      // afterwards. The value from before the renumber is therefore the one kept.
      var activate = CurrentChangeState;
      // Need to call the base ChangeNumber method before recalculating the fingerprint
      base.ChangeNumber(newNumber, oldNumber);

      // If a binary exist, we need to update the binary header
      if (LoadableBinary is ClassicLoadableBinary binary)
      {
        // The binary header has to carry the new number, so the stored binary and the block stay
        // in step.
        binary.Number = newNumber;
        FirePropertyChangedEvent("", "LoadableBinary");
      }

      CoreObject.InvalidateFingerprint(FingerprintId.General);

      GeneralBlockSourceData.CompileArtifacts = activate.ToCompileNeededFor();
      SetMakeBlock(false);
    }

    /// <summary>
    /// Imports data from exchange xml format
    /// </summary>
    /// <param name="reader">XmlReader instance to read the data</param>
    /// <param name="flags">Import flags (Overwrite or Merge)</param>
    /// <param name="version">Version (if specified) of the data in the xml stream</param>
    /// <param name="schemaValid">True if xml stream was validated</param>
    /// <param name="log">Log Instance used to log Import results</param>
    protected override void ImportXML(XmlReader reader, ImportFlags flags, string version, bool schemaValid, VELVOTROLibraryCreationLog log)
    {
      if (reader == null)
      {
        throw new ArgumentNullException("reader");
      }

      using (new ImportContext(this))
      {
        while (reader.NodeType != XmlNodeType.Element)
        {
          reader.Read();
        }

        if (XmlNodeType.Element == reader.NodeType)
        {
          if ("S7DATABLOCK" == reader.Name || "S7TODATABLOCK" == reader.Name)
          {
            if (reader.MoveToAttribute("Name"))
            {
              ImportSetName(reader.Value, flags, false);
            }

            if (reader.MoveToAttribute("Modified"))
            {
              // Parsed as UTC, which matches the UTC form written by ExportXML.
              TimestampData.Modified = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Utc);
            }

            if (reader.MoveToAttribute("Comment"))
            {
              Header.Comment = reader.Value;
            }

            if (reader.MoveToAttribute("Title"))
            {
              Header.Title = reader.Value;
            }

            if (reader.MoveToAttribute("TargetContext"))
            {
              GeneralBlockSourceData.TargetGroup = TargetContextUtilities.TargetContextToTargetGroup(reader.Value);
            }

            if (reader.MoveToAttribute("OpnsCustomer"))
            {
              this.SetCoreExpandoBlockAttribute("OpnsCustomer", reader.Value);
            }

            // This moves past the block start element so that the base import begins at its
            // content.
            reader.Read();

            var internalFeatureSet = InternalFeatureSet;
            if (internalFeatureSet != null)
            {
              var data = CoreObject.GetIECPLExpandoData();
              data.SetAttribute("TargetFamily", ControllerTargetFamily);
              data.SetAttribute("ESFunctionalityLevel", (long)internalFeatureSet.GetESFunctionalityLevel().Major);
              data.SetAttribute("ESLanguageLevel", (long)internalFeatureSet.GetESLanguageLevel().Major);
            }

            BaseImportXML(reader, flags, version, schemaValid, log);
          }
        }

        // In a Standard environment the target group is always Standard, overriding any value
        // taken from TargetContext.
        if (CoreObject.Context.EnvironmentType == EnvironmentType.Standard)
        {
          GeneralBlockSourceData.TargetGroup = TargetGroup.Standard;
        }
      }
    }

    /// <summary>
    /// Exports data to exchange xml format
    /// </summary>
    /// <param name="xw">XmlWriter instance to write the data</param>
    /// <param name="flags">Export flags (Full or Partial export)</param>
    protected override void ExportXML(XmlWriter xw, ExportFlags flags)
    {
      if (xw == null)
      {
        throw new ArgumentNullException("xw");
      }

      using (IdentManager.Register(IdentManagerRegisterMode.Importexport))
      {
        // The element name chosen here matches the two names that ImportXML accepts.
        var dataType = CoreObject.IsTypeOf(TechnologicalFeatureData.FullName) ? "S7TODATABLOCK" : "S7DATABLOCK";

        xw.WriteStartElement(dataType);

        xw.WriteAttributeString("TargetContext", TargetContext);
        xw.WriteAttributeString("Name", Name);
        xw.WriteAttributeString("Modified", XmlConvert.ToString(TimestampData.Modified, XmlDateTimeSerializationMode.Utc));
        // Author is always written as an empty string.
        xw.WriteAttributeString("Author", string.Empty);

        if (flags == ExportFlags.Full)
        {
          xw.WriteAttributeString("Title", Header.Title);
          xw.WriteAttributeString("Comment", Header.Comment);
        }

        var opnsCustomerObj = CoreExpandoAttributes.GetAttribute("OpnsCustomer");
        if (opnsCustomerObj != null)
        {
          xw.WriteAttributeString("OpnsCustomer", opnsCustomerObj.ToString());
        }

        BaseExportXML(xw, flags);
        xw.WriteEndElement();
        xw.Flush();
      }
    }

    /// <summary>
    /// Calculates the workmemory length via its LoadableBinary
    /// </summary>
    /// <returns>Memory length in bytes</returns>
    public override long GetWorkMemoryLength()
    {
      // -1 is returned when the object state is unsupported, when the block is not Active, or when
      // it has no valid binary. A compiled block always reports 0.
      var parDBWorkMemoryLength = -1L;
      if (!ObjectState.IsSupported)
      {
        return parDBWorkMemoryLength;
      }

      if (GetBlockAttribute(BlockAttribute.Compiled))
      {
        // Compiled blocks consume no memory on the controller hardware
        parDBWorkMemoryLength = 0;
      }
      else if (CurrentChangeState == ChangeState.Active && LoadableBinary != null)
      {
        parDBWorkMemoryLength = ((ClassicLoadableBinary)LoadableBinary).WorkMemoryLength;
      }

      return parDBWorkMemoryLength;
    }

    /// <summary>
    /// Calculates the loadmemory length via its LoadableBinary
    /// </summary>
    /// <returns>Memory length in bytes</returns>
    public override long GetLoadMemoryLength()
    {
      // -1 means no figure is available, under the same conditions as the work memory length apart
      // from the compiled case.
      var parDbLoadMemoryLength = -1L;
      if (!ObjectState.IsSupported)
      {
        return parDbLoadMemoryLength;
      }

      if (CurrentChangeState == ChangeState.Active && LoadableBinary != null)
      {
        parDbLoadMemoryLength = ((ClassicLoadableBinary)LoadableBinary).LoadMemoryLength;
      }

      return parDbLoadMemoryLength;
    }

    /// <summary>
    /// Header informations specific for export as xml file
    /// </summary>
    /// <param name="writer">Writer Instance to write to</param>
    protected override void ExportHeader(XmlWriter writer)
    {
      base.ExportHeader(writer);
      // Both NotRetain and Standard are always written, falling back to "false", so that an import
      // always finds them.
      if (ExpandoInformation.HasAttribute(BlockAttribute.NotRetain.AsString()))
      {
        writer.WriteAttributeString(
          BlockAttribute.NotRetain.AsString(),
          GetBlockAttribute(BlockAttribute.NotRetain).ToString());
      }
      else
      {
        writer.WriteAttributeString(BlockAttribute.NotRetain.AsString(), "false");
      }

      if (ExpandoInformation.HasAttribute("Standard"))
      {
        writer.WriteAttributeString("Standard", ExpandoInformation.GetAttribute("Standard").ToString());
      }
      else
      {
        writer.WriteAttributeString("Standard", "false");
      }
    }

    /// <summary>
    /// Imports special data depending on block type.
    /// </summary>
    /// <param name="reader">XmlReader instance to read the data</param>
    /// <param name="flags">Import flags (Overwrite or Merge)</param>
    protected override void ImportHeader(XmlReader reader, ImportFlags flags)
    {
      base.ImportHeader(reader, flags);
      if (reader.MoveToAttribute(BlockAttribute.NotRetain.ToString()))
      {
        // A value that does not parse as a boolean aborts the import with an InvalidDataException
        // instead of being ignored.
        if (bool.TryParse(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture), out bool value))
        {
          SetBlockAttribute(BlockAttribute.NotRetain, value);
        }
        else
        {
          throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute " + BlockAttribute.NotRetain.ToString());
        }
      }

      if (reader.MoveToAttribute("Standard"))
      {
        // Standard is taken only when the expando set already holds it. Any text other than "true"
        // in any casing is read as false.
        if (ExpandoInformation.HasAttribute(BlockAttribute.Standard.ToString()))
        {
          ExpandoInformation.SetAttribute("Standard", reader.Value.ToLowerInvariant() == "true");
        }
      }
    }

    /// <summary>
    /// Imports additional data.
    /// </summary>
    /// <param name="reader">XmlReader instance to read the data.</param>
    /// <param name="flags">Import flags (Overwrite or Merge).</param>
    protected override void ImportAdditionalData(XmlReader reader, ImportFlags flags)
    {
      // Only an element named AdditionalData is passed on to the base. Any other node is skipped.
      if (reader.Name == "AdditionalData")
      {
        base.ImportAdditionalData(reader, flags);
      }
    }

    /// <summary>
    /// Set a block attribute.
    /// </summary>
    /// <param name="attribute">Which attribute to change.</param>
    /// <param name="newValue">Value to set.</param>
    public override void SetBlockAttribute(BlockAttribute attribute, bool newValue)
    {
      base.SetBlockAttribute(attribute, newValue);
      // The binary bit attributes are refreshed only while the block is Active. In any other state
      // the binary keeps its old bits.
      if (LoadableBinary != null && CurrentChangeState == ChangeState.Active)
      {
        ((ClassicLoadableBinary)LoadableBinary).BitAttributes = BitAttributes;
      }
    }

    /// <summary>
    /// Gets the additional Retentive memory for classic data block with Check PLC program only if Retain = yes and Runtimerelevant=true
    /// </summary>
    public override long GetRetentiveMemoryLength()
    {
      if (IsMemoryRetentive() && IsRuntimerelevant())
      {
        // The extra 36 is added to the base figure only for blocks that are both retentive and
        // runtime relevant. All other blocks report 0.
        return base.GetRetentiveMemoryLength() + 36;
      }

      return 0;
    }

    /// <summary>
    /// Do action for log out in KH mode.
    /// </summary>
    /// <param name="originalCompileStatus">Compilation active status, Active or Changed.</param>
    protected override void PostActivateKhpSpecific(ChangeState originalCompileStatus)
    {
      if (originalCompileStatus != ChangeState.Active)
      {
        return;
      }

      // Set KFP (Bit:1) and OkForCode (Bit:0)
      var lb = (IClassicLoadableBinaryInternal)LoadableBinary;
      if (lb == null)
      {
        throw new InvalidDataException("Binary is up to date but there is no binary");
      }

      // The OR sets bits 0 and 1 and keeps any other password bits. Example: 0x0004 becomes
      // 0x0007.
      lb.Password = lb.Password | 3;

      // Revert Last Modification date & Last modification date interface
      lb.SetLastModified(TimeStamps.CodeModified);
      lb.SetLastModifiedInterface(TimeStamps.InterfaceModified);
    }

    /// <summary>
    /// Do action for log in KH.
    /// </summary>
    /// <param name="originalCompileStatus">Compilation active status, Active or Changed.</param>
    protected override void PostDeactivateKhpSpecific(ChangeState originalCompileStatus)
    {
      if (originalCompileStatus != ChangeState.Active)
      {
        return;
      }

      var lb = (IClassicLoadableBinaryInternal)LoadableBinary;
      if (lb == null)
      {
        throw new InvalidDataException("Binary is up to date but there is no binary");
      }

      // When code refinement is applied, the block is marked Changed instead. The password bits
      // and the code timestamp are left as they are.
      if (CodeRefinement.IsCodeRefinementApplied(this))
      {
        CurrentChangeState = ChangeState.Changed;
        return;
      }

      // Clear KFP (Bit:1) and OkForCode (Bit:0)
      lb.Password &= 0xFFFC;
      TriggerTimestamp(TimestampType.Code);
    }

    /// <summary>
    /// Determines whether the Memory is retentive or not
    /// </summary>
    /// <returns>returns the value for memory retentive</returns>
    private bool IsMemoryRetentive()
    {
      return !GetBlockAttribute(BlockAttribute.NotRetain);
    }

    /// <summary>
    /// Gets a service; object id services are provided by the core object.
    /// </summary>
    /// <param name="serviceType">Service type</param>
    /// <returns>The service object.</returns>
    object IServiceProvider.GetService(Type serviceType)
    {
      // Object id services come from the core object rather than from this adapter.
      if (serviceType == typeof(ICommonObjectIdSupport) || serviceType == typeof(IStrongCommonObjectIdSupport))
      {
        return ((IServiceProvider)CoreObject).GetService(serviceType);
      }

      return Base_GetService(serviceType);
    }

    /// <summary>
    /// Raised when the extended object has changed.
    /// </summary>
    event EventHandler IPropertyContainerExtender.ObjectChanged
    {
      add
      {
        // Adding the same handler twice registers it only once. Removing a handler that was never
        // added has no effect.
        if (value != null
            && (ExtenderObjectChangedHandler == null || Array.IndexOf(ExtenderObjectChangedHandler.GetInvocationList(), value) < 0))
        {
          ExtenderObjectChangedHandler = (EventHandler)Delegate.Combine(ExtenderObjectChangedHandler, value);
        }
      }

      remove
      {
        if (value != null)
        {
          ExtenderObjectChangedHandler = (EventHandler)Delegate.Remove(ExtenderObjectChangedHandler, value);
        }
      }
    }

    /// <summary>
    /// Gets the property names of the container.
    /// </summary>
    IList<string> IPropertyContainerExtender.Properties
    {
      get
      {
        return ((IPropertyContainer)IecplPropertyContainer).Properties;
      }
    }

    /// <summary>
    /// Gets the property adapter by its name.
    /// </summary>
    /// <param name="name">Property name</param>
    IPropertyAdapter IPropertyContainerExtender.this[string name]
    {
      get
      {
        // The adapter dictionary must exist before any adapter is looked up.
        InitializePropertyAdapterDictionaryIfRequired();
        return ((IPropertyContainer)IecplPropertyContainer)[name];
      }
    }

    /// <summary>
    /// Raised when the forwarded object has changed.
    /// </summary>
    event EventHandler IPropertyContainerForwarder.ObjectChanged
    {
      add
      {
        // The same single-registration rule applies here as for the extender event.
        if (value != null
            && (ForwarderObjectChangedHandler == null || Array.IndexOf(ForwarderObjectChangedHandler.GetInvocationList(), value) < 0))
        {
          ForwarderObjectChangedHandler = (EventHandler)Delegate.Combine(ForwarderObjectChangedHandler, value);
        }
      }

      remove
      {
        if (value != null)
        {
          ForwarderObjectChangedHandler = (EventHandler)Delegate.Remove(ForwarderObjectChangedHandler, value);
        }
      }
    }

    /// <summary>
    /// Gets the property names of the container.
    /// </summary>
    IList<string> IPropertyContainerForwarder.Properties
    {
      get
      {
        // The forwarder delegates to the extender, so both views share one property container and
        // one adapter dictionary.
        return ((IPropertyContainerExtender)this).Properties;
      }
    }

    /// <summary>
    /// Gets the property adapter by its name.
    /// </summary>
    /// <param name="name">Property name</param>
    IPropertyAdapter IPropertyContainerForwarder.this[string name]
    {
      get
      {
        return ((IPropertyContainerExtender)this)[name];
      }
    }

    /// <summary>
    /// Gets the browsable type information of the data block.
    /// </summary>
    /// <returns>The browsable type information.</returns>
    public IBrowsableTypeInfo GetBrowsableType()
    {
      return new DataBlockBrowsableTypeInfo(CoreObject);
    }

    /// <summary>
    /// Gets the related objects of several relations from the core object.
    /// </summary>
    public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
    {
      return ((IBrowsable)CoreObject).GetRelatedObjects(relationNames, filter, sorter, preloadAttributes, collectionBehavior);
    }

    /// <summary>
    /// Gets whether the object is deleted.
    /// </summary>
    public bool IsDeleted
    {
      get
      {
        // A missing core object counts as deleted.
        return CoreObject == null || ((IBrowsable)CoreObject).IsDeleted;
      }
    }

    /// <summary>
    /// Gets whether the object is a link.
    /// </summary>
    public bool IsLink
    {
      get
      {
        return ((IBrowsable)CoreObject).IsLink;
      }
    }

    /// <summary>
    /// Gets whether multi relation queries are supported.
    /// </summary>
    public bool SupportsMultiRelationQuery
    {
      get
      {
        return ((IBrowsable)CoreObject).SupportsMultiRelationQuery;
      }
    }

    /// <summary>
    /// Creates the property adapter dictionary if none exists.
    /// </summary>
    protected override void InitializePropertyAdapterDictionaryIfRequired()
    {
      if (PropertyAdapterDictionary == null)
      {
        PropertyAdapterDictionary = new PropertyAdapterDictionaryDataBlock(this);
      }
    }

    /// <summary>
    /// Fires the write notification; header and unlinked changes update the code timestamp.
    /// </summary>
    /// <param name="attributeChange">The attribute change.</param>
    protected override void FireWriteNotification(IAttributeChange attributeChange)
    {
      if (attributeChange == null)
      {
        throw new ArgumentNullException("attributeChange");
      }

      switch (attributeChange.AttributeName)
      {
        case "HeaderAuthor":
        case "HeaderFamily":
        case "HeaderName":
        case "HeaderVersion":
        case "LocaldataLength":
        case "Unlinked":
          // Changes to the header fields, the local data length and Unlinked update the code
          // timestamp, not the general one.
          FireWriteNotification(attributeChange, TimestampType.Code);
          break;

        default:
          base.FireWriteNotification(attributeChange);
          break;
      }
    }

    /// <summary>
    /// Handles a change of the block name.
    /// </summary>
    /// <returns>The timestamp to update.</returns>
    protected override TimestampType OnBlockNameChangedWrite()
    {
      // A rename updates the Modified timestamp and notifies the interface.
      SetBlockNameModified();
      BlockInterface.NotifyNameChanged(false);
      return TimestampType.Modified;
    }

    /// <summary>
    /// Data blocks have no related objects of a single relation.
    /// </summary>
    public override IBrowsableCollection GetRelatedObjects(string relationName, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
    {
      // Single-relation queries always yield an empty collection that follows the requested
      // behaviour.
      return new BrowsableCollection(collectionBehavior);
    }

    /// <summary>
    /// Initializes a newly created data block.
    /// </summary>
    /// <param name="customInitializer">The code block the data block is created for, if any.</param>
    protected override void OnCreate(object customInitializer)
    {
      base.OnCreate(customInitializer);

      var codeBlockData = customInitializer as ICoreObject;
      // Know-how protection is inherited only from a code block that is not a TRef.
      if (codeBlockData != null && !codeBlockData.IsTRef && codeBlockData.IsCodeBlockData())
      {
        var codeBlock = (IBlock)IecplUtilities.GetIECPLObject(codeBlockData);
        if (codeBlock.GetBlockAttribute(BlockAttribute.KnowHowProtect))
        {
          SetBlockAttribute(BlockAttribute.KnowHowProtect, true);
        }
        else if (codeBlock.Blocktype == BlockClass.SFB
                 && (codeBlock.Number == 8 || codeBlock.Number == 9 || codeBlock.Number == 12
                     || codeBlock.Number == 13 || codeBlock.Number == 14 || codeBlock.Number == 15))
        {
          SetBlockAttribute(BlockAttribute.KnowHowProtect, true);
        }
        else
        {
          var header = codeBlock.LoadableBinary as IClassicBlockHeader;
          // Bit 2 (value 4) is the KnowHowProtect bit, as in BitAttributes. It is honoured only
          // when the code block's binary is valid.
          if (header != null && (header.BitAttributes & 4) != 0 && codeBlock.LoadableBinary.IsValid)
          {
            SetBlockAttribute(BlockAttribute.KnowHowProtect, true);
          }
        }
      }

      // These defaults are set after the protection is inherited and before the default values are
      // persisted.
      GeneralBlockSourceData.OnlySymbolicAccess = false;
      LoadObject.LoadType = "S7BLOCK";
      ExpandoInformation.PersistDefaultValues();
    }

    /// <summary>
    /// Initializes the object from its initializer.
    /// </summary>
    /// <param name="obj">The core object.</param>
    /// <param name="initParams">The initialization parameters.</param>
    public override void OnInitialize(ICoreObject obj, IInitializeParams initParams)
    {
      // In this context initialization is skipped entirely, including the number checks.
      if ((int)GlobalContext.CurrentContext == 256)
      {
        return;
      }

      this.InitializeObjectFromInitializer(obj, initParams);
      Block.CheckAutonumberAndNumberForOpennessImport(obj, initParams);
    }
  }
}
