/*
 * Builds the online password from the failsafe program info reported by the online service. The
 * program's password bytes are decoded as ASCII and the string is passed to the password manager.
 * When the info can't be obtained, or it carries no password bytes, an empty array is decoded
 * instead, so the manager receives an empty string.
 */
namespace Siemens.Welrator.Safety.Tia.OnlineService.PasswordUtilities
{
  using System.Text;
  using Siemens.Welrator.Safety.Interface;
  using Siemens.Welrator.Safety.Interface.Security;
  using Siemens.Welrator.Safety.Tia.OnlineService.Caching;

  internal class FOnlinePlusPasswordUtilities : FOnlinePasswordUtilitiesBase
  {
    /// <summary>
    /// Creates an instance of FOnlinePlusPasswordUtilities
    /// </summary>
    /// <param name="failsafeOnlineService">The FailsafeOnlineService instance</param>
    /// <param name="onlineServiceCache">The OnlineServiceCache instance</param>
    /// <param name="failsafePasswordManager">The PasswordManager instance</param>
    public FOnlinePlusPasswordUtilities(IFailsafeOnlineService failsafeOnlineService, IOnlineServiceCacheBase onlineServiceCache, IPasswordManager failsafePasswordManager) 
      : base(failsafeOnlineService, onlineServiceCache, failsafePasswordManager)
    {
    }

    protected override IPassword GetOnlinePassword(bool useCacheIfPossible)
    {
      byte[] passwordData = new byte[] { };
      IFailsafeProgramInfo failsafeProgramInfo;
      // Because && short-circuits, the null check runs only after TryGetFailsafeProgramInfo has
      // succeeded.
      if (this.FailsafeOnlineService.TryGetFailsafeProgramInfo(out failsafeProgramInfo, useCacheIfPossible) && failsafeProgramInfo.FailsafeProgramPassword != null)
      {
        passwordData = failsafeProgramInfo.FailsafeProgramPassword;
      }

      return this.PasswordManager.GetPassword(FOnlinePlusPasswordUtilities.ToString(passwordData));
    }

    /// <summary>
    /// Being static and taking a byte[], this is an overload beside object.ToString(), so the
    /// caller qualifies it with the class name.
    /// </summary>
    internal static string ToString(byte[] arr)
    {
      return new ASCIIEncoding().GetString(arr);
    }
  }
}
