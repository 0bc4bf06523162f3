using System;
using System.Linq;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interface.Utilities.Supplements;
using Siemens.Welrator.Safety.Interface.Utilities.FFunctionDataSettings;

using Siemens.Welrator.Safety.Interface.Common.Extensions;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.Compare.DOLExternal;

namespace Siemens.Welrator.Safety.Interface.SignatureService
{
  /// <summary>
  /// Mutable signature value that can be combined by addition or bitwise XOR; check HasValue before
  /// reading.
  /// </summary>
  public interface IFSignatureValue
  {
    /// <summary>
    /// HasValue: checks if we have a valid value
    /// </summary>
    bool HasValue { get; }

    /// <summary>
    /// GetValue: return the value
    /// </summary>
    /// <returns>return the current value</returns>
    T GetValue<T>();

    /// <summary>
    /// Adds a summand to the current value
    /// </summary>
    /// <param name="summand">value to add for the sum</param>
    void Add(IFSignatureValue summand);

    /// <summary>
    /// Xor the given operand bitwise
    /// </summary>
    void Xor(IFSignatureValue operand);

    /// <summary>
    /// Clones the signature value
    /// The clone is necessary with functional signature differencing compensation
    /// </summary>
    /// <returns>The cloned signature value</returns>
    IFSignatureValue Clone();

    /// <summary>
    /// Raised value of underlying signature has changed
    /// </summary>
    event EventHandler ValueChanged;
  }

  /// <summary>
  /// Typed signature value; T is a value type such as uint for 32-bit or ulong for 64-bit
  /// signatures.
  /// </summary>
  public interface IFSignatureValue<T> : IFSignatureValue where T : struct
  {
    /// <summary>
    /// Returns the current value
    /// </summary>
    T Value { get; set; }
  }


  /// <summary>
  /// Interface describing supplement behavior to gain access to signatures of blocks.
  /// </summary>
  public interface IBlockSignatureSupplement : IFSupplementObject<IFBlock>
  {
    /// <summary>
    /// The functional signature of the block with all subsystem information. Differs from block signature when the block references subsystems. In any case, the signature
    /// is populated with calls etc. 
    /// </summary>
    IFSignatureValue<uint> FunctionalSignature { get; }

    /// <summary>
    /// The functional signature of the block with all subsystem information. Differs from block signature when the block references subsystems. In any case, the signature
    /// is populated with calls etc. 
    /// </summary>
    IFSignatureValue<ulong> FunctionalSignature64 { get; }
  }

  /// <summary>
  /// Provides a folder signature for online comparison only when ProvidesFolderSignature is true.
  /// </summary>
  internal interface IFolderOnlineSignatureSupplement : IFSupplementObject<IFolder>
  {
    bool ProvidesFolderSignature { get; }

    IFSignatureValue<uint> FolderSignature { get; }
  }

  /// <summary>
  /// Offline folder signature; RecalculateFolderSignature is only meaningful when the folder
  /// provides and counts a signature.
  /// </summary>
  internal interface IFolderSignatureSupplement : IFSupplementObject<IFolder>
  {
    bool ProvidesFolderSignature { get; }

    bool IsFolderSignatureRelevant { get; }

    /// <summary>
    /// Name of the hash used for the folder signature.
    /// </summary>
    string HashName { get; }

    IFSignatureValue<uint> RecalculateFolderSignature();
  }

  /// <summary>
  /// Interface signature of a named value type document and the types it contains.
  /// </summary>
  public interface INvtDocumentInterfaceSignatureSupplement : IInterfaceSignatureSupplement<ISplDocumentCompareEntity>
  {
    bool UsedInFProgram { get; }

    /// <summary>
    /// Named value types of the document, each with its own signature supplement.
    /// </summary>
    IEnumerable<INvtSignatureSupplement> Nvts { get; }
  }

  /// <summary>
  /// Signature data attached weakly to a named value type.
  /// </summary>
  public interface INvtSignatureSupplement : IWeakSupplement<INamedValueType>
  {
    bool UsedInFProgram { get; }

    /// <summary>
    /// Full name, used to identify the type uniquely.
    /// </summary>
    string FullyQualifiedName { get; }
  }
}
