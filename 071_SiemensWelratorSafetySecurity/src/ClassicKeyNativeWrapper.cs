using System;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Security.Native;

namespace Siemens.Welrator.Safety.Security
{
  /// <summary>
  /// This class wraps the native core key.
  /// </summary>
  public class ClassicKeyNativeWrapper : IFCoreKey, IDisposable
  {
    /// <summary>
    /// Core key.
    /// </summary>
    private unsafe ICoreKeyNative* m_CoreKey;

    /// <summary>
    /// Initializes a new instance of the <see cref="ClassicKeyNativeWrapper" /> class.
    /// </summary>
    public unsafe ClassicKeyNativeWrapper()
    {
      ClassicCoreKeyNative* pNative = (ClassicCoreKeyNative*) Module1.@new(64UL);
      ClassicCoreKeyNative* p;
      bool flag = false;
      try
      {
        if (pNative != null)
        {
          p = Module1.ConstructClassicCoreKeyNative(pNative);
        }
        else
        {
          p = null;
        }

        flag = true;
      }
      finally
      {
        if (!flag)
          Module1.delete((void*) pNative);
      }

      this.m_CoreKey = (ICoreKeyNative*) p;
      GC.KeepAlive((object) this);
    }

    /// <summary>
    /// Derives the key and IV from the stored password hash in the native core key.
    /// </summary>
    public unsafe void Generate(byte[] passwordHash)
    {
      Module1.GenerateClassicCoreKey((ClassicCoreKeyNative*) this.m_CoreKey, passwordHash);
      GC.KeepAlive((object) this);
    }

    /// <summary>
    /// The generated key.
    /// </summary>
    public unsafe byte[] Key => Module1.GetCoreKey((ClassicCoreKeyNative*) this.m_CoreKey);

    /// <summary>
    /// The generated initialization vector.
    /// </summary>
    public unsafe byte[] Iv => Module1.GetCoreKeyIv((ClassicCoreKeyNative*) this.m_CoreKey);

    /// <summary>
    /// Disposes the remaining resources in Native-Code
    /// </summary>
    private unsafe void DisposeNative()
    {
      ICoreKeyNative* coreKey = this.m_CoreKey;
      if (coreKey != null)
      {
        Module1.delete((void*) coreKey);
        this.m_CoreKey = null;
      }
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    /// <param name="disposing">
    /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
    /// </param>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
        this.DisposeNative();
    }

    /// <summary>
    ///Releases the memory that is assigned to the <see cref="ClassicKeyNativeWrapper" /> instance.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize((object) this);
      GC.KeepAlive((object) this);
    }
  }
}
