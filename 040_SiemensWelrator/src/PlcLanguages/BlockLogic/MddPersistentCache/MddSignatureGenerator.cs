/*
 * Builds string signatures of MDD attribute sets by hashing, with MD5, the UTF-16 bytes of each
 * attribute name followed by its value, in enumeration order. Both ComputeSignature overloads
 * apply this same scheme, one to a configuration type description and one to a stored property
 * set, so equal name/value sequences give equal signatures.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache
{
  internal class MddSignatureGenerator : IMddSignatureGenerator
  {
    private sealed class SignatureBuilder : ISignatureBuilder, IDisposable
    {
      private readonly System.Security.Cryptography.HashAlgorithm m_HashAlgo;

      public SignatureBuilder()
      {
        this.m_HashAlgo = (System.Security.Cryptography.HashAlgorithm) System.Security.Cryptography.MD5.Create();
      }

      public void AddData(string data)
      {
        // Encoding.Unicode is UTF-16 little-endian, two bytes per char; successive calls are fed
        // with no separator between them.
        byte[] bytes = System.Text.Encoding.Unicode.GetBytes(data);
        this.m_HashAlgo.TransformBlock(bytes, 0, bytes.Length, bytes, 0);
      }

      public string GetSignature()
      {
        this.m_HashAlgo.TransformFinalBlock(new byte[0], 0, 0);
        // Returns the 16 hash bytes as uppercase hex pairs joined by hyphens; call it once, after
        // all AddData calls, because it finalizes the hash.
        return BitConverter.ToString(this.m_HashAlgo.Hash);
      }

      public void Dispose() => this.m_HashAlgo.Dispose();
    }

    public ISignatureBuilder CreateSignatureBuilder() => (ISignatureBuilder) new MddSignatureGenerator.SignatureBuilder();

    public string ComputeSignature(IConfigObjectTypeInfo typeInfo)
    {
      if (typeInfo == null)
        throw new ArgumentNullException(nameof (typeInfo));
      // The builder and its hash object are disposed once the signature has been read.
      using (ISignatureBuilder signatureBuilder = this.CreateSignatureBuilder())
      {
        foreach (ITypeAttributeInfo attributeInfo in typeInfo.TypeAttributeInfos)
        {
          signatureBuilder.AddData(attributeInfo.Name);
          signatureBuilder.AddData(attributeInfo.Value);
        }
        return signatureBuilder.GetSignature();
      }
    }

    public string ComputeSignature(IMddPropertiesInternal mddProperties)
    {
      if (mddProperties == null)
        throw new ArgumentNullException(nameof (mddProperties));
      using (ISignatureBuilder signatureBuilder = this.CreateSignatureBuilder())
      {
        foreach (Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache.MddPropertyInternal property in mddProperties.Properties)
        {
          signatureBuilder.AddData(property.Name);
          signatureBuilder.AddData(property.Value);
        }
        return signatureBuilder.GetSignature();
      }
    }
  }
}
