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
  /// This class is used to generate the hash value for the given SecurityInformation element (Icode or Dcode).
  /// </summary>
  public class PasswordGeneratorCaller : IPasswordGenerator
  {
    /// <summary>
    /// Private field to maintain whether or not the object has been disposed.
    /// </summary>
    private bool m_Disposed;

    /// <summary>
    /// PasswordGenerator native class.
    /// </summary>
    private unsafe PasswordGenerator* m_PasswordGenerator;

    /// <summary>
    /// Initializes a new instance of the <see cref="PasswordGeneratorCaller" /> class.
    /// </summary>
    public unsafe PasswordGeneratorCaller()
    {
      PasswordGenerator* passwordGeneratorPtr = (PasswordGenerator*) Module1.@new(176UL);
      PasswordGenerator* passwordGeneratorPtr1;
      bool flag = false;
      try
      {
        if (passwordGeneratorPtr != null)
        {
          passwordGeneratorPtr1 = Module1.ConstructPasswordGenerator(passwordGeneratorPtr);
        }
        else
        {
          passwordGeneratorPtr1 = null;
        }

        flag = true;
      }
      finally
      {
        if (!flag)
          Module1.delete((void*) passwordGeneratorPtr, 176UL);
      }

      this.m_PasswordGenerator = passwordGeneratorPtr1;
      GC.KeepAlive((object) this);
    }

    /// <summary>
    /// Disposes the remaining ressources in Managed-Code
    /// </summary>
    private void DisposeManaged()
    {
      if (this.m_Disposed)
        return;
      this.DisposeNative();
      this.m_Disposed = true;
    }

    /// <summary>
    /// Disposes the remaining ressources in Native-Code
    /// </summary>
    private unsafe void DisposeNative()
    {
      PasswordGenerator* passwordGenerator = this.m_PasswordGenerator;
      if (passwordGenerator == null)
        return;
      PasswordGenerator* passwordGeneratorPtr = passwordGenerator;
      Module1.DestructPasswordGenerator(passwordGeneratorPtr);
      Module1.delete((void*) passwordGeneratorPtr, 176UL);
      this.m_PasswordGenerator = null;
    }

    /// <summary>
    /// Checks if the object is disposed.
    /// </summary>
    private void CheckForDisposed()
    {
      if (this.m_Disposed)
        throw new ObjectDisposedException("PasswordGenerator already disposed!");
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
    /// Disposes this instance.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize((object) this);
      GC.KeepAlive((object) this);
    }
  }
}
