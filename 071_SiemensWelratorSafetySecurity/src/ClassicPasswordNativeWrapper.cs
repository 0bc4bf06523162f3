using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Security;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Security.Native;

namespace Siemens.Welrator.Safety.Security
{
  /// <summary>
  /// This class is used to wrap the native classic password implementation.
  /// </summary>
  public partial class ClassicPasswordNativeWrapper : IPassword, IDisposable
  {
    /// <summary>
    /// Password class of the native implementation of security.
    /// </summary>
    private unsafe IPasswordNative* m_PasswordNative;

    /// <summary>
    /// Private field to maintain whether or not the obejct has been disposed.
    /// </summary>
    private bool m_Disposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="ClassicPasswordNativeWrapper" /> class.
    /// </summary>
    /// <param name="passwordNative">The password class of the native implementation of security.</param>
    public unsafe ClassicPasswordNativeWrapper(IPasswordNative* passwordNative) => this.m_PasswordNative = passwordNative;

    /// <summary>
    /// Initializes a new instance of the <see cref="ClassicPasswordNativeWrapper" /> class.
    /// </summary>
    public unsafe ClassicPasswordNativeWrapper()
    {
      ClassicPassword* pNative = (ClassicPassword*) Module1.@new(24UL);
      ClassicPassword* p;
      bool flag = false;
      try
      {
        if (pNative != null)
        {
          p = Module1.ConstructClassicPassword(pNative);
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
          Module1.delete((void*) pNative, 24UL);
      }

      this.m_PasswordNative = (IPasswordNative*) p;
      GC.KeepAlive((object) this);
    }

    /// <summary>
    /// Disposes the remaining resources in Managed-Code
    /// </summary>
    private void DisposeManaged()
    {
      if (this.m_Disposed)
        return;
      this.DisposeNative();
      this.m_Disposed = true;
    }

    /// <summary>
    /// Disposes the remaining resources in Native-Code
    /// </summary>
    private unsafe void DisposeNative()
    {
      IPasswordNative* passwordNative = this.m_PasswordNative;
      if (passwordNative != null)
      {
        Module1.delete((void*) passwordNative, 8UL);
        this.m_PasswordNative = null;
      }
    }

    /// <summary>
    /// Determines whether the specified <see cref="IPassword" /> is equal to this instance.
    /// </summary>
    /// <param name="obj">The <see cref="IPassword" /> to compare.</param>
    /// <returns>
    ///   <c>true</c> if the specified <see cref="IPassword" /> is equal to this instance; otherwise, <c>false</c>.
    /// </returns>
    public override bool Equals(object obj)
    {
      if (this.m_Disposed)
        throw new ObjectDisposedException("PasswordNative already disposed!");
      if (obj == null || !(obj is ClassicPasswordNativeWrapper))
        return false;
      if (object.ReferenceEquals(obj, (object) this))
        return true;
      byte[] numArray1 = ((IPassword) obj).ToByteArray();
      byte[] numArray2 = this.ToByteArray();
      int length = numArray1.Length;
      if (numArray2.Length != length)
        return false;
      for (int index = 0; index < length; ++index)
      {
        if ((int) numArray2[index] != (int) numArray1[index])
          return false;
      }
      return true;
    }

    /// <summary>
    /// Converts this instance to a byte array.
    /// </summary>
    /// <returns>The characters of the native password, one byte each.</returns>
    public unsafe byte[] ToByteArray()
    {
      this.CheckForDisposed();
      byte[] numArray = Module1.ToByteArray((ClassicPassword*) this.m_PasswordNative);
      GC.KeepAlive((object) this);
      return numArray;
    }

    /// <summary>
    /// Checks if the object is disposed.
    /// </summary>
    /// <exception cref="System.ObjectDisposedException">
    /// Throws ObjectDisposedException if the already disposed.
    /// </exception>
    private void CheckForDisposed()
    {
      if (this.m_Disposed)
        throw new ObjectDisposedException("PasswordNative already disposed!");
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    /// <param name="disposing">
    /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
    /// </param>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
        this.DisposeManaged();
      else
        this.DisposeNative();
    }

    /// <summary>
    /// Disposes the object.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize((object) this);
      GC.KeepAlive((object) this);
    }
  }
}
