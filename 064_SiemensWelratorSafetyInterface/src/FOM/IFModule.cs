using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Represents an Input/Output failsafe module.
  /// </summary>
  [DigitalSignValidRange]
  public interface IFModule : IFObject, IEquatable<IFObject>, IRelatedFObjects, INotifyPropertyChanged, IHasFcpu, IHasAdditionalCoreObjects
  {
    /// <summary>
    /// Structure of the module's channels and byte counts.
    /// </summary>
    IFModuleDataStructureExtension DataStructure { get; }

    IFModuleInformation ModuleInformation { get; }

    IFModuleInformationExtension ModuleInformationExtension { get; }

    void DeleteModuleInfo();

    uint InputChannelCount { get; }

    IEnumerable<IFChannel> FChannels { get; }

    /// <summary>
    /// Gets or sets the property to automatically generate the Idb-Number if the module is added to the Failsafe program. 
    /// </summary>
    /// <value>The automatic number.</value>
    [DigitalSignValidRange(MinimumVersion = 1_00_03, PlatformVersion = 2)]
    [DigitalSignValidRange(MinimumVersion = 1_00_02_051, PlatformVersion = 1)]
    bool AutomaticNumber { get; set; }

    /// <summary>
    /// Gets or sets the number of the associated instance data block. 
    /// Note that this will not be validated against installed base.
    /// </summary>
    [DigitalSignValidRange(MinimumVersion = 1_00_03, PlatformVersion = 2)]
    [DigitalSignValidRange(MinimumVersion = 1_00_02_051, PlatformVersion = 1)]
    int IDBNr { get; set; }

    /// <summary>
    /// Test this before reading Idb.
    /// </summary>
    bool HasIdb { get; }

    /// <summary>
    /// Gets the associated IDB.
    /// </summary>
    IFInstanceDataBlock Idb { get; }

    /// <summary>
    /// Is this module an input module?
    /// </summary>
    bool IsInput { get; }

    /// <summary>
    /// Is this module an output module?
    /// </summary>
    bool IsOutput { get; }

    bool HasQualifiers { get; }

    /// <summary>
    /// Another property of the module itself; it cannot be set here.
    /// </summary>
    bool IsFdx { get; }

    string HwcnName { get; }

    /// <summary>
    /// Part of the digital signature only from version 1_01_04 onward.
    /// </summary>
    [DigitalSignValidRange(MinimumVersion = 1_01_04)]
    bool HasStoredOriginalIdbName { get; }

    [DigitalSignValidRange(MinimumVersion = 1_01_04)]
    [KeyClassified(ProtectionCategory.ObjectProperty)]
    string StoredOriginalIdbName { get; set; }

    /// <summary>
    /// Reloads the module data from the hardware configuration, which can overwrite any cached
    /// values.
    /// </summary>
    void ReloadFromHwcn();

    void ChangeModuleInfoLink(ICoreObject targetCoreObject);

    void UpdateAttributeFromHwcn(string attribute);

    /// <summary>
    /// BeforeModuleChanged fires before a change to the module and ModuleChanged after it.
    /// </summary>
    event EventHandler BeforeModuleChanged;

    event EventHandler ModuleChanged;

    event EventHandler OnModuleInfoDeleted;

    /// <summary>
    /// Used to query the module for address range related information
    /// </summary>
    IFModuleAddressLogic AddressLogic { get; }

    /// <summary>
    /// Used to access module signature information 
    /// </summary>
    IFModuleSignatureLogic SignatureLogic { get; }

    /// <summary>
    /// Used to access crc-related information
    /// </summary>
    IFModuleCrcLogic CrcLogic { get; }

    /// <summary>
    /// Gets a module signature value.
    /// </summary>
    IFModuleSignature ModuleSignature { get; }

    /// <summary>
    /// Test this before reading ModuleSignature.
    /// </summary>
    bool HasModuleSignature { get; }

    /// <summary>
    /// The type argument picks the driver concept.
    /// </summary>
    T GetDriverConceptModule<T>() where T : class, IDriverConceptModule;

    HashSet<ITag> GetAssociatedTags();

    IFObject RootModule { get; }

    string ModuleTypeName { get; }
  }
}
