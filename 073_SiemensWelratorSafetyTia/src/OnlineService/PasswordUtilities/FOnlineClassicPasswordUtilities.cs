/*
 * Reads the failsafe password data from the online service and turns it into an IPassword through
 * the password manager, choosing the conversion by the data's version. When there is no data, the
 * password comes from an empty int array. When the version is at or above the threshold, the raw
 * bytes are packed big-endian into ints and passed to GetPassword. Lower versions are passed
 * through CommonUtilities.DecryptClassicPasswordBuffer, decoded as ASCII and handed to
 * CreatePassword as a string.
 */
namespace Siemens.Welrator.Safety.Tia.OnlineService.PasswordUtilities
{
  using System;
  using System.Text;
  using Siemens.Welrator.Safety.Interface;
  using Siemens.Welrator.Safety.Interface.Security;
  using Siemens.Welrator.Safety.Interface.Utilities;
  using Siemens.Welrator.Safety.Tia.OnlineService.Caching;

  internal class FOnlineClassicPasswordUtilities : FOnlinePasswordUtilitiesBase
  {
    /// <summary>
    /// Versions at or above this value take the int-array path in GetOnlinePassword, and lower
    /// versions take the string path.
    /// </summary>
    private const int VersionV11 = 2816;
    /// <summary>
    /// Creates an instance of FOnlinePasswordUtilities
    /// </summary>
    /// <param name="failsafeOnlineService">The FailsafeOnlineService instance</param>
    /// <param name="onlineServiceCache">The OnlineServiceCache instance</param>
    /// <param name="failsafePasswordManager">The PasswordManager instance</param>
    public FOnlineClassicPasswordUtilities(IFailsafeOnlineService failsafeOnlineService, IOnlineServiceCacheBase onlineServiceCache,
        IPasswordManager failsafePasswordManager)
        : base(failsafeOnlineService, onlineServiceCache, failsafePasswordManager)
    {
    }

    protected override IPassword GetOnlinePassword(bool useCacheIfPossible)
    {
      IOnlinePasswordData onlinePasswordData = this.FailsafeOnlineService.GetOnlinePasswordData(useCacheIfPossible);

      // Missing data still yields a password, built from an empty int array, rather than null.
      if (!onlinePasswordData.HasData)
      {
        return this.PasswordManager.GetPassword(this.ToIntArray(new byte[] { }));
      }
      else
      {
        if (onlinePasswordData.Version >= VersionV11)
        {
          return this.PasswordManager.GetPassword(this.ToIntArray(onlinePasswordData.Bytes));
        }
        else
        {
          return this.PasswordManager.CreatePassword(GetPasswordAsString(onlinePasswordData.Bytes), false, false);
        }
      }
    }

    /// <summary>
    /// Decrypts the password buffer and returns the password in a readable string
    /// </summary>
    /// <param name="passwordData">The password data</param>
    /// <returns>Decrypted password as readable string</returns>
    private static string GetPasswordAsString(byte[] passwordData)
    {
      byte[] passwordBytes = CommonUtilities.DecryptClassicPasswordBuffer(passwordData);
      // ASCII decoding turns any byte above 127 into '?'.
      return new ASCIIEncoding().GetString(passwordBytes);
    }

    /// <summary>
    /// Packs four bytes per int, high byte first, and rounds the count up. Any trailing one to
    /// three bytes fill the high bytes of the last int, and the rest of it stays zero. For example,
    /// 01 02 03 04 05 06 gives {0x01020304, 0x05060000}.
    /// </summary>
    private int[] ToIntArray(byte[] byteArray)
    {
      int intArrayLength = byteArray.Length / 4;
      if (byteArray.Length % 4 != 0)
      {
        intArrayLength++;
      }

      int[] intArray = new int[intArrayLength];
      int n = 0;
      // The bound Length - 3 stops the loop before a partial group, and n counts the full ints
      // written.
      for (int i = 0; i < byteArray.Length - 3; i += 4)
      {
        Int32 ret = (int)(byteArray[i] << 24 | byteArray[i + 1] << 16 | byteArray[i + 2] << 8 | byteArray[i + 3]);
        intArray[n++] = ret;
      }

      // The shift starts at 24, so leftover bytes fill the last int from the top down. The loop
      // runs at most three times, and empty input gives an empty array.
      for (int i = n * 4, shift = 24; i < byteArray.Length; i++, shift -= 8)
      {
        intArray[n] |= byteArray[i] << shift;
      }

      return intArray;
    }
  }
}
