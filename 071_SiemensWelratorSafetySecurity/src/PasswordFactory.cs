using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Security.Native;

namespace Siemens.Welrator.Safety.Security
{
  /// <summary>
  /// This class is used to convert passwords.
  /// </summary>
  public class PasswordFactory : IPasswordFactory, IDisposable
  {
    /// <summary>
    /// Password converter
    /// </summary>
    private IPasswordFactory m_PasswordFactory;

    /// <summary>
    /// Natvie Password converter.
    /// </summary>
    private unsafe IPasswordFactoryNative* m_PasswordFactoryNative;

    /// <summary>
    /// Private field to maintain whether or not the obejct has been disposed.
    /// </summary>
    private bool m_Disposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="PasswordFactory" /> class.
    /// </summary>
    public PasswordFactory()
    {
    }

    /// <summary>
    /// Disposes the remaining resources in Managed-Code.
    /// </summary>
    private void DisposeManaged()
    {
      if (this.m_Disposed)
        return;
      this.DisposeNative();
      this.m_Disposed = true;
    }

    /// <summary>
    /// Disposes the remaining resources in Native-Code.
    /// </summary>
    private unsafe void DisposeNative()
    {
      IPasswordFactoryNative* passwordFactoryNative = this.m_PasswordFactoryNative;
      if (passwordFactoryNative != null)
      {
        Module1.delete((void*) passwordFactoryNative, 8UL);
        this.m_PasswordFactoryNative = null;
      }
    }

    /// <summary>
    /// Get the password object.
    /// </summary>
    /// <param name="password">The password.</param>
    /// <returns>The password object.</returns>
    public virtual IPassword GetPassword(string password)
    {
      if (this.m_Disposed)
        throw new ObjectDisposedException("PasswordConvertWrapper already disposed!");
      return (IPassword) new PlusPassword(password, false);
    }

    /// <summary>
    /// Checks if the object is disposed.
    /// </summary>
    private void CheckForDisposed()
    {
      if (this.m_Disposed)
        throw new ObjectDisposedException("PasswordConvertWrapper already disposed!");
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    /// <param name="disposing">
    /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
    /// </param>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        this.DisposeManaged();
      else
        this.DisposeNative();
    }

    /// <summary>
    /// Disposes the class.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize((object) this);
      GC.KeepAlive((object) this);
    }
  }
}
