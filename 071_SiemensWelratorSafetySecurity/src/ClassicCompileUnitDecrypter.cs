using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using Siemens.Welrator.Safety.Interface.Security;

namespace Siemens.Welrator.Safety.Security
{
  /// <summary>
  /// This class is used to decrypt a ClassicCompileUnit.
  /// </summary>
  public class ClassicCompileUnitDecrypter : IClassicCompileUnitDecrypter
  {
    /// <summary>
    /// Decrypts the classic CU.
    /// </summary>
    /// <param name="encryptedElement">The encrypted element.</param>
    /// <param name="algorithm">The algorithm.</param>
    public virtual void DecryptClassicCompileUnit(XmlElement encryptedElement, SymmetricAlgorithm algorithm)
    {
      EncryptedData encryptedData = new EncryptedData();
      encryptedData.LoadXml(encryptedElement);
      EncryptedXml encryptedXml = new EncryptedXml();
      byte[] byteArray = encryptedXml.DecryptData(encryptedData, algorithm);

      CorrectDecryptedData(byteArray);
      encryptedXml.ReplaceData(encryptedElement, byteArray);
    }

    /// <summary>
    /// Corrects the decrypted data.
    /// </summary>
    /// <param name="byteArray">The byte array.</param>
    private void CorrectDecryptedData(byte[] byteArray)
    {
      if (System.Array.IndexOf(byteArray, (byte)0) >= 0)
      {
        int tagIndex = 0;
        byte[] tagName = ParseOpenTag(byteArray);
        if (tagName.Length != 0)
        {
          tagIndex = ParseClosingTagIndex(byteArray, tagName);
          if ((tagIndex > 0) && (tagIndex < byteArray.Length))
          {
            for (int i = tagIndex; i < byteArray.Length; i++)
            {
              byteArray[i] = (byte)' ';
            }
          }
        }
      }
    }

    /// <summary>
    /// Parses the open tag.
    /// </summary>
    /// <param name="byteArray">The byte array.</param>
    /// <returns>The name of the opening tag, or an empty array if the data does not start with a tag.</returns>
    /// <exception cref="System.InvalidOperationException">The end of the opening tag was not found.</exception>
    private byte[] ParseOpenTag(byte[] byteArray)
    {
      if (byteArray[0] != '<')
      {
        return new byte[0];
      }

      int firstWhiteSpaceIndex = System.Array.IndexOf(byteArray, (byte)' ', 1);
      int firstClosingTagIndex = System.Array.IndexOf(byteArray, (byte)'>', 1);
      if (firstWhiteSpaceIndex > 0)
      {
        firstClosingTagIndex = (firstWhiteSpaceIndex < firstClosingTagIndex) ? firstWhiteSpaceIndex : firstClosingTagIndex;
      }

      if ((firstClosingTagIndex >= 0) && (firstClosingTagIndex < byteArray.Length))
      {
        byte[] tagName = new byte[firstClosingTagIndex - 1];
        System.Array.Copy(byteArray, 1, tagName, 0, tagName.Length);
        return tagName;
      }

      throw new System.InvalidOperationException("ParseOpenTag failed");
    }

    /// <summary>
    /// Parses the closing tag index.
    /// </summary>
    /// <param name="byteArray">The byte array.</param>
    /// <param name="tagName">Name of the tag.</param>
    /// <returns>The index directly behind the closing tag.</returns>
    /// <exception cref="System.InvalidOperationException">The closing tag was not found.</exception>
    private int ParseClosingTagIndex(byte[] byteArray, byte[] tagName)
    {
      byte[] closingTag = new byte[tagName.Length + 3];
      closingTag[0] = (byte)'<';
      closingTag[1] = (byte)'/';
      System.Array.Copy(tagName, 0, closingTag, 2, tagName.Length);
      closingTag[closingTag.Length - 1] = (byte)'>';

      int lastClosingTagPos = closingTag.Length - 1;
      int curClosingTagPos = lastClosingTagPos;
      int curTagPos = byteArray.Length - 1;
      while (curTagPos > 0)
      {
        if (byteArray[curTagPos] == closingTag[curClosingTagPos])
        {
          curClosingTagPos--;
          if (curClosingTagPos < 0)
          {
            return closingTag.Length + curTagPos;
          }
        }
        else
        {
          curClosingTagPos = lastClosingTagPos;
        }

        curTagPos--;
      }

      throw new System.InvalidOperationException("ParseClosingTagIndex failed");
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    /// <param name="disposing">
    /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
    /// </param>
    protected virtual void Dispose(bool disposing)
    {
    }

    /// <summary>
    /// Disposes the object.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      System.GC.SuppressFinalize((object)this);
    }
  }
}
