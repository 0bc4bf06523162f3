using System;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Compiler.Interfaces.Exception;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping
{
  /// <summary>
  /// Implementation of <see cref="ILibraryIdentifierMapping"/> interface.
  /// </summary>
  internal class LibraryIdentifierMapping : ILibraryIdentifierMapping, IIdentifierMappingToPersistedBSignature, IIdentifierMappingToBSignature
  {
    #region Private fields
    /// <summary>
    /// Null when the mapping was built directly from a data member; then the signature methods
    /// throw through CheckIsValid.
    /// </summary>
    private readonly IIdentifierMappingToPersistedBSignature m_Signature;
    /// <summary>
    /// Null when the signature names no local constant or the block has no constant of that name;
    /// UserConstantExists reports this.
    /// </summary>
    private readonly IFDataMember m_BSignatureDataMember;
    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="LibraryIdentifierMapping"/> class.
    /// </summary>
    /// <param name="block">The F-FB.</param>
    /// <param name="signature">The signature.</param>
    public LibraryIdentifierMapping(IOfflineBlockBase block, IIdentifierMappingToPersistedBSignature signature)
      : this(block, ResolveLocalConstant(block, signature.LocalConstantName))
    {
      // Block and IsBSignatureMapping are set again after the chained constructor, so this
      // constructor's values win.
      Block = block;
      m_Signature = signature;
      IsBSignatureMapping = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LibraryIdentifierMapping"/> class.
    /// </summary>
    /// <param name="block">The block.</param>
    /// <param name="bSignatureDataMember">The data member.</param>
    public LibraryIdentifierMapping(IOfflineBlockBase block, IFDataMember bSignatureDataMember)
    {
      Block = block;
      m_BSignatureDataMember = bSignatureDataMember;
      IsBSignatureMapping = false;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Visits the specified visitor by given data.
    /// </summary>
    /// <typeparam name="TResult">The type of visitor result.</typeparam>
    /// <typeparam name="TIn">The type of data.</typeparam>
    /// <param name="visitor">The visitor.</param>
    /// <param name="data">The data.</param>
    /// <returns></returns>
    public TResult Visit<TResult, TIn>(IIdentifierMappingVisitor<TResult, TIn> visitor, TIn data)
    {
      return visitor.Accept(this, data);
    }

    /// <summary>
    /// Gets the b. las signature.
    /// </summary>
    /// <returns>The signature</returns>
    public IBSignature GetOrCreateBSignature()
    {
      // Only valid for mappings built from a persisted signature; user-constant mappings throw
      // here.
      CheckIsValid();
      return m_Signature.GetOrCreateBSignature();
    }

    /// <summary>
    /// Tries the get persisted b signature.
    /// </summary>
    /// <param name="signature">The persisted signature.</param>
    /// <returns>True if signature exist, otherwise false.</returns>
    public bool TryGetBSignature(out IPersistedBSignature signature)
    {
      CheckIsValid();
      return m_Signature.TryGetBSignature(out signature);
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the name of the local constant.
    /// </summary>
    /// <value>
    /// The name of the local constant.
    /// </value>
    public string LocalConstantName { get { return m_BSignatureDataMember != null ? m_BSignatureDataMember.Name : m_Signature.LocalConstantName; } }

    /// <summary>
    /// Gets the block.
    /// </summary>
    /// <value>
    /// The block.
    /// </value>
    public IOfflineBlockBase Block { get; }

    /// <summary>
    /// Gets the b signature data member.
    /// </summary>
    /// <value>
    /// The data member.
    /// </value>
    public IFDataMember BSignatureDataMember
    {
      // Reading this throws when no constant was resolved, so callers check UserConstantExists
      // first.
      get
      {
        if (m_BSignatureDataMember == null)
        {
          throw new InvalidOperationException("No local constant exist! Call LocalConstantExists before accessing it.");
        }

        return m_BSignatureDataMember;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is b signature mapping.
    /// </summary>
    /// <returns><value>True</value> if its a mapping to an b signature, otherwise <value>false</value>.</returns>
    public bool IsBSignatureMapping { get; }

    /// <summary>
    /// Gets a value indicating whether user constant with the given name exists.
    /// </summary>
    /// <returns><value>True</value> if user constant exists, otherwise <value>False</value>.</returns>
    public bool UserConstantExists
    {
      get
      {
        return m_BSignatureDataMember != null;
      }
    }

    /// <summary>
    /// Gets a value indicating whether coded constant exists.
    /// </summary>
    /// <returns><value>True</value> if code constant exists, otherwise <value>False</value>.</returns>
    public bool CodeConstantExists
    {
      get
      {
        // The ident manager is disposed after each read, so every access registers a new one;
        // cache the result if it is used in a loop.
        using (IFailsafeIdentManager identManager = Block.RegisterIdentManager())
        {
          // Name comparison is exact and case-sensitive; it reads the data member name, or the
          // signature's constant name when no local constant was resolved.
          return identManager.IdentManager.GetIdentsByType(typeof(IConstant)).Any(t => t.Name == LocalConstantName);
        }
      }
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Resolves the local constant.
    /// </summary>
    /// <param name="block">The block.</param>
    /// <param name="name">The name of user constant.</param>
    /// <returns>The user constant.</returns>
    private static IFDataMember ResolveLocalConstant(IOfflineBlockBase block, string name)
    {
      // A null or empty name gives a mapping without a user constant instead of a lookup failure.
      if (string.IsNullOrEmpty(name))
      {
        return null;
      }

      return block.BlockInterface.Constants.GetChildByNameOrDefault(name);
    }

    /// <summary>
    /// Checks the is valid.
    /// </summary>
    private void CheckIsValid()
    {
      if (m_Signature == null)
      {
        throw new InvalidOperationException("Creation of b-signature is not valid for user constant representations!");
      }
    }

    #endregion
  }
}
