using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text;
using Siemens.Welrator.Safety.Interface.Security;

namespace Siemens.Welrator.Safety.Security
{
  /// <summary>
  /// This class represents the Plus passowrd (Real password).
  /// </summary>
  public class PlusPassword : IPassword, IDisposable
  {
    /// <summary>
    /// Private field to Maintain password.
    /// </summary>
    private string m_Password;

    /// <summary>
    /// Initializes a new instance of the <see cref="PlusPassword" /> class.
    /// </summary>
    /// <param name="password">The password.</param>
    /// <param name="HashMustBeGenerated">
    /// if set to <c>true</c> [hash must be generated].
    /// false (then the values are already in hashed form).
    /// </param>
    public PlusPassword(string password, [MarshalAs(UnmanagedType.U1)] bool HashMustBeGenerated)
    {
      if (HashMustBeGenerated)
      {
        this.m_Password = this.GenerateHash(password);
      }
      else
      {
        this.m_Password = password;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PlusPassword" /> class.
    /// </summary>
    public PlusPassword()
    {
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

    /// <summary>
    /// Disposes the remaining ressources in Managed-Code
    /// </summary>
    private void DisposeManaged()
    {
    }

    /// <summary>
    /// Determines whether the specified <see cref="IPassword" /> is equal to this instance.
    /// </summary>
    /// <param name="password">The <see cref="IPassword" /> to compare.</param>
    /// <returns>
    ///   <c>true</c> if the specified <see cref="IPassword" /> is equal to this instance; otherwise, <c>false</c>.
    /// </returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool Equals(object password)
    {
      if (password == null || !(password is PlusPassword))
        return false;
      if (object.ReferenceEquals(password, (object) this))
        return true;
      if (this.m_Password == ((PlusPassword) password).m_Password)
      {
        GC.KeepAlive((object) this);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Converts this instance to a byte array.
    /// </summary>
    /// <returns>The characters of the password, one byte each.</returns>
    public virtual byte[] ToByteArray()
    {
      int length = this.m_Password == null ? 0 : this.m_Password.Length;
      byte[] numArray = new byte[length];
      for (int index = 0; index < length; ++index)
        numArray[index] = (byte) this.m_Password[index];
      GC.KeepAlive((object) this);
      return numArray;
    }

    /// <summary>
    /// Generates the hash.
    /// </summary>
    /// <param name="password">The password.</param>
    /// <returns>The hashed password.</returns>
    [SuppressMessage("Microsoft.Security", "CA5350:DoNotUseWeakCryptographicAlgorithms", MessageId = "System.Security.Cryptography.SHA512Managed.#ComputeHash(System.Byte[])", Justification = "Algorithm must be changed in the first iteration of Siemens.Welrator.Security.review")]
    private string GenerateHash(string password)
    {
      int length = password.Length;
      byte[] bytes = new byte[length];
      for (int index = 0; index < length; ++index)
        bytes[index] = (byte) password[index];
      byte[] array = new System.Security.Cryptography.SHA512Managed().ComputeHash(bytes);
      string str = Encoding.ASCII.GetString(array);
      this.m_Password = str;
      return str;
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    /// <param name="disposing">
    /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
    /// </param>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        this.DisposeManaged();
    }
  }
}
