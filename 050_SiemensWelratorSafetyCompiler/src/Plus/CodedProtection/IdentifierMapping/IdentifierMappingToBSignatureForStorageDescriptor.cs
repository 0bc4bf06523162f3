/*
 * Wraps a persisted descriptor and defers all signature work to call time. GetOrCreateBSignature
 * asks the accessing service on each call, TryGetBSignature asks the descriptor's own determiner
 * for an existing signature, and LocalConstantName reads the name from the descriptor's local
 * constant definition.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping
{
  using System;
  using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
  using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Services;

  internal class IdentifierMappingToBSignatureForStorageDescriptor : IIdentifierMappingToPersistedBSignature
  {
    private readonly IPersistedBSignatureDescriptor m_PersistedBSignatureDescriptor;

    private IBSignatureAccessingService BSignatureAccessingService { get; }

    public IdentifierMappingToBSignatureForStorageDescriptor(IBSignatureAccessingService accessingService, IPersistedBSignatureDescriptor persistedBSignatureDescriptor)
    {
      // The descriptor is checked before the service, so when both are null the exception names
      // the descriptor.
      if (persistedBSignatureDescriptor == null) 
      { 
        throw new ArgumentNullException("persistedBSignatureDescriptor");  
      }
      if (accessingService == null)
      {
        throw new ArgumentNullException("accessingService");
      }

      m_PersistedBSignatureDescriptor = persistedBSignatureDescriptor;
      BSignatureAccessingService = accessingService;
    }

    public IBSignature GetOrCreateBSignature()
    {
      // Nothing is cached here; each call goes to the service, so whether the same instance comes
      // back depends on the service.
      return BSignatureAccessingService.GetOrCreateSignature(m_PersistedBSignatureDescriptor);
    }

    public bool TryGetBSignature(out IPersistedBSignature signature)
    {
      // The descriptor passes itself to its determiner, and the result tells whether a persisted
      // signature already exists without going through the accessing service.
      return  m_PersistedBSignatureDescriptor.DescriptorDeterminer.TryGetSignature(m_PersistedBSignatureDescriptor, out signature);
    }

    public string LocalConstantName
    {
      // The name is read from the descriptor on every access, not captured at construction.
      get { return m_PersistedBSignatureDescriptor.LocalConstantDefinition.LocalConstantName; }
    }
  }
}
