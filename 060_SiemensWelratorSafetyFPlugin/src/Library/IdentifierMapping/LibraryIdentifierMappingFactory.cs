using System.Text.RegularExpressions;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Services;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping
{
  /// <summary>
  /// Factory for <see cref="LibraryIdentifierMapping"/>.
  /// </summary>
  internal class LibraryIdentifierMappingFactory : AbstractFactory, ILibraryIdentifierMappingFactory
  {
    #region Private fields
    private ISupplementCachingFailsafeObjectFactory m_SupplementCachingFailsafeObjectFactory;
    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="LibraryIdentifierMappingFactory"/> class.
    /// </summary>
    /// <param name="serviceContainer">The service container.</param>
    public LibraryIdentifierMappingFactory(IServiceContainer serviceContainer)
      : base(serviceContainer)
    {
    }

    #endregion

    protected override void RegisterServices()
    {
      Register<ISupplementCachingFailsafeObjectFactory, SupplementCachingFailsafeObjectFactory>();
      Register<IFailsafeBSignatureFactory, FailsafeBSignatureFactory>();
    }

    #region Private properties

    /// <summary>
    /// Gets the failsafe object factory.
    /// </summary>
    /// <value>
    /// The failsafe object factory.
    /// </value>
    private ISupplementCachingFailsafeObjectFactory FailsafeObjectFactory
    {
      get
      {
        if (m_SupplementCachingFailsafeObjectFactory == null)
        {
          // The resolved factory is cached on first use; the other services below are resolved on
          // each access.
          m_SupplementCachingFailsafeObjectFactory =
            Resolve<ISupplementCachingFailsafeObjectFactory>();
        }

        return m_SupplementCachingFailsafeObjectFactory;
      }
    }

    /// <summary>
    /// Gets the identifier mapping name conventions.
    /// </summary>
    /// <value>
    /// The identifier mapping name conventions.
    /// </value>
    private IIdentifierMappingNameConventions IdentifierMappingNameConventions
    {
      get { return FailsafeBSignatureFactory.CreateIdentifierMappingNameConventions(); }
    }

    /// <summary>
    /// Gets the failsafe b signature factory abstraction.
    /// </summary>
    /// <value>
    /// The failsafe b signature factory.
    /// </value>
    private IFailsafeBSignatureFactory FailsafeBSignatureFactory
    {
      get
      {
        return Resolve<IFailsafeBSignatureFactory>();
      }
    }

    /// <summary>
    /// Gets the b signature accessing service.
    /// </summary>
    /// <value>
    /// The service.
    /// </value>
    private IBSignatureAccessingService SignatureAccessingService
    {
      get { return FailsafeBSignatureFactory.CreateFailsafeBSignatureAccessingService(); }
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Factories the method for constant representation.
    /// </summary>
    /// <param name="block">The block.</param>
    /// <param name="localConstantName">Name of the local constant.</param>
    /// <returns>Mapping.</returns>
    public ILibraryIdentifierMapping CreateMapping(IOfflineBlockBase block, string localConstantName)
    {
      return CreateIdentifierMapping(block, localConstantName);
    }

    public ILibraryIdentifierMapping CreateMapping(IOfflineBlockBase block, ITracerBSignatureDescription tracerBSignatureDescription)
    {
      ISignatureDescriptorDeterminer signatureDescriptorDeterminer = FailsafeObjectFactory.Create<ISignatureDescriptorDeterminer>(block);
      return new LibraryIdentifierMapping(block, new IdentifierMappingToBSignatureForStorageDescriptor(SignatureAccessingService,
                                                                                                    (IPersistedBSignatureDescriptor)signatureDescriptorDeterminer.GetTracerDescriptor(tracerBSignatureDescription)));
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Create a identifier mapping for the given user constant name and block.
    /// </summary>
    /// <param name="block">The block where the user constant is in.</param>
    /// <param name="localConstantName">Name of the local constant.</param>
    /// <returns>The identifier mapping.</returns>
    private ILibraryIdentifierMapping CreateIdentifierMapping(IOfflineBlockBase block, string localConstantName)
    {
      ISignatureDescriptorDeterminer signatureDescriptorDeterminer = FailsafeObjectFactory.Create<ISignatureDescriptorDeterminer>(block);

      // The order of checks matters: array, fixed, temp array and instance conventions are tested
      // before the general temp descriptor, which takes every remaining B-signature name.
      if (IdentifierMappingNameConventions.IsAnyBSignature(localConstantName))
      {
        if (IdentifierMappingNameConventions.IsArrayUserConstantBSignature(localConstantName))
        {
          return new LibraryIdentifierMapping(block,
                                              new IdentifierMappingToBSignatureForStorageDescriptor(SignatureAccessingService,
                                                                                                    (IPersistedBSignatureDescriptor)signatureDescriptorDeterminer.GetFixedArrayBSignatureDescriptor(localConstantName)));
        }

        if (IdentifierMappingNameConventions.IsUserConstantFixedBSignature(localConstantName))
        {
          return new LibraryIdentifierMapping(block,
                                              new IdentifierMappingToBSignatureForStorageDescriptor(SignatureAccessingService,
                                                                                                    (IPersistedBSignatureDescriptor)signatureDescriptorDeterminer.GetFixedBSignatureDescriptor(localConstantName)));
        }

        if (IdentifierMappingNameConventions.IsTempArrayBSignature(localConstantName))
        {
          return new LibraryIdentifierMapping(block,
                                              new IdentifierMappingToBSignatureForStorageDescriptor(SignatureAccessingService,
                                                                                                    (IPersistedBSignatureDescriptor)signatureDescriptorDeterminer.GetArrayTempDescriptor(localConstantName)));
        }

        if (IdentifierMappingNameConventions.IsInstanceBSignature(localConstantName))
        {
          return new LibraryIdentifierMapping(block,
                                              new IdentifierMappingToBSignatureForStorageDescriptor(SignatureAccessingService,
                                                                                                    (IPersistedBSignatureDescriptor)signatureDescriptorDeterminer.GetInstanceDescriptor(localConstantName)));
        }

        return new LibraryIdentifierMapping(block,
                                            new IdentifierMappingToBSignatureForStorageDescriptor(SignatureAccessingService,
                                                                                                  (IPersistedBSignatureDescriptor)signatureDescriptorDeterminer.GetTempBSignatureDescriptor(localConstantName)));
      }

      // Names that are neither B-signatures nor propagation expectations map straight to a user
      // constant with no persisted signature.
      if (IdentifierMappingNameConventions.IsPropagationExpectation(localConstantName))
      {
        return new LibraryIdentifierMapping(block,
                                            new IdentifierMappingToBSignatureForStorageDescriptor(SignatureAccessingService,
                                                                                                  (IPersistedBSignatureDescriptor)signatureDescriptorDeterminer.GetPropagationDescriptor(localConstantName)));
      }
      
      // Quotes are removed before the lookup, so "\"C1\"" finds the constant C1.
      return new LibraryIdentifierMapping(
        block, block.BlockInterface.Constants.GetVariableByName(ExtractIdentifier(localConstantName)));
    }

    /// <summary>
    /// Removes the beginning and ending double quotes of the string.
    /// </summary>
    /// <param name="identifier">string where the doublequotes will be removed.</param>
    /// <returns>string without the beginning and ending doublequotes.</returns>
    private string ExtractIdentifier(string identifier)
    {
      // Only a pair of double quotes at both ends is removed: "\"A\"" becomes A, while "\"A" stays
      // as it is.
      return s_Regex.Replace(identifier, "$2");
    }
    
    #endregion

    #region Private static fields
    /// <summary>
    /// Regulare expression to detect opening and closing doublequotes.
    /// </summary>
    private static readonly Regex s_Regex = new Regex("^(\")(.*?)(\\1)$");
    #endregion
  }
}
