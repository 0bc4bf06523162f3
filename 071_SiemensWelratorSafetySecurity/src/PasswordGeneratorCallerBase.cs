using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Security.Native;

namespace Siemens.Welrator.Safety.Security
{
  /// <summary>
  /// This class is used to wrap the native implementation of the processmode password in management and communication.
  /// </summary>
  class PasswordGeneratorCallerBase : IDisposable
  {
    /// <summary>
    /// Private field to maintain whether or not the obejct has been disposed.
    /// </summary>
    private bool m_Disposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="PasswordGeneratorCallerBase"/> class.
    /// </summary>
    public PasswordGeneratorCallerBase()
    {
    }

    /// <summary>
    /// Disposes the remaining resources in Managed-Code.
    /// </summary>
    private void DisposeManaged()
    {
      if (this.m_Disposed)
        return;
      this.m_Disposed = true;
    }

    /// <summary>
    /// Disposes the remaining resources in Native-Code.
    /// </summary>
    private void DisposeNative()
    {
    }

    /// <summary>
    /// Checks if the object is disposed.
    /// </summary>
    private void CheckForDisposed()
    {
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
      {
        if (this.m_Disposed)
          return;
        this.m_Disposed = true;
      }
    }

    /// <summary>
    /// Disposes this instance.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize((object)this);
    }
  }
}
