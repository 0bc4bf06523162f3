using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.Internal;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
  #region IfNotExistingThen

  /// <summary>
  /// This enum specifies what should be done if the element is not existing 
  /// </summary>
  public enum IfNotExistingThen : byte
  {
    /// <summary>
    /// Create it, if it is not existing
    /// </summary>
    CreateIt,
    /// <summary>
    /// Return null, if it is not existing
    /// </summary>
    ReturnNull,
    /// <summary>
    /// Throw an exception, if it is not existing
    /// </summary>
    Throw
  }
  #endregion // IfNotExistingThen

  #region IfNotFoundThen

  /// <summary>
  /// Tells a lookup whether to throw or to return null when an element is not found.
  /// </summary>
  internal enum IfNotFoundThen : byte
  {
    Throw,
    ReturnNull
  }
  #endregion // IfNotFoundThen

  #region IfAlreadyRegisteredThen

  /// <summary>
  /// This enum specifies what should be done if an element which
  /// should be registered is already registered.
  /// </summary>
  internal enum IfAlreadyRegisteredThen : byte
  {
    /// <summary>
    /// An exception gets thrown
    /// </summary>
    Throw,
    /// <summary>
    /// Setting the part, to which the element belongs, to dirty
    /// </summary>
    JustSetXmlPartDirty
  }
  #endregion // IfAlreadyRegisteredThen

  #region IfAlreadyLoadedThen

  /// <summary>
  /// This enum specifies what should be done if a object 
  /// should be loaded but is already loaded.
  /// </summary>
  internal enum IfAlreadyLoadedThen : byte
  {
    /// <summary>
    /// No loading will occur.
    /// </summary>
    DontReload,
    /// <summary>
    /// The object will be loaded, even if it loaded already.
    /// </summary>
    ForceReload,
  }
  #endregion // IfAlreadyLoadedThen
  #region IfPartIsDirty
  
  /// <summary>
  /// This enum specifies what should be done if
  /// the part, to which the given identifier belongs
  /// is already dirty, but gets set to dirty.
  /// </summary>
  internal enum IfPartIsDirtyThen
  {
    /// <summary>
    /// An exception gets thrown
    /// </summary>
    Throw,
    /// <summary>
    /// Do nothing
    /// </summary>
    DoNothing
  }
  #endregion // IfPartIsDirty

  #region DuringReload
  /// <summary>
  /// Tells a reload whether it only reloads or also registers identifiers.
  /// </summary>
  internal enum DuringReload : byte
  {
    ActuallyJustReload,
    AlsoRegisterIdents
  }
  #endregion

  #region TRefClosureResolution
  /// <summary>
  /// Tells whether a TRef closure gets resolved or not.
  /// </summary>
  internal enum TRefClosureResolution
  {
    ResolveTRef,
    DontResolveTRef
  }

  #endregion // TRefClosureResolution

  #region CoreObjectType
  /// <summary>
  /// Using in StorageIdentifier to set and get the CoreObject casting
  /// </summary>
  public enum CoreObjectType
  {
    Block,
    Eamtz,
    Constant
  }
  #endregion // CoreObjectType

  #region CrossTargetCopyState
  /// <summary>
  /// Cross-target copy state of an ident container. It starts as NotDetermined, the first member.
  /// </summary>
  public enum CrossTargetCopyState
  {
    NotDetermined,
    IdentContainerWasCopiedCrossingTargets,
    IdentContainerNeedNotBeAdapted
  }
  #endregion // CrossTargetCopyState

  #region LoadType
  /// <summary>
  /// Distinguishes implicit loading from explicit loading.
  /// </summary>
  internal enum LoadType
  {
    Implicit,
    Explicit
  }
  #endregion // LoadType

  #region RelationIdentifier
  /// <summary>
  /// Flags enum, so members can be combined. For example Tags | LibraryBlocks is 0x2 | 0x8 = 0xA.
  /// </summary>
  [Flags]internal enum RelationIdentifier : byte
  {
    None = 0x0,
    UserConstants = 0x1,
    Tags = 0x2,
    UserObjects = 0x4,
    LibraryBlocks = 0x8,
    // Members the PLC languages name that this copy lacked: the consistency check's names for
    // the four relations (same collections as Model2OF maps).
    BlockFoldersAndBlock = UserObjects,
    LoadFolderAndIECPLInstructionProxies = LibraryBlocks,
    TagConstantFolderAndTags = UserConstants,
    TagFolderAndTags = Tags,
  }
  #endregion // RelationIdentifier
  #region IdentManagerRootState
  /// <summary>
  /// Root state flags held in a ulong.
  /// </summary>
  [Flags] public enum IdentManagerRootState :ulong
  {
    None = 0,
    GeneralUpgrade = 1<<0,
    /// <summary>
    /// Includes the GeneralUpgrade bit. Its value is 1 | 16 = 17, so a check for GeneralUpgrade
    /// also matches ModelUpgrade.
    /// </summary>
    ModelUpgrade = GeneralUpgrade | 1<<4
  }
  #endregion
}
