namespace Siemens.Welrator.Safety.Interface.Security
{
  /// <summary>
  /// Interface for a password
  /// </summary>
  public interface IPassword
  {
    /// <summary>
    /// Byte form of the password, used where it is compared or stored.
    /// </summary>
    byte[] ToByteArray();
    bool Equals(object password);
  }
}
