using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
    /// <summary>
    /// Class HelpIdMapper.
    /// </summary>
    public class HelpIdMapper
    {

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="HelpIdMapper"/> class.
        /// Disable constructor to prevent instance of class.
        /// </summary>
        private HelpIdMapper() { }

        #endregion

        #region Help id mapper

        /// <summary>
        /// Maps the help id2 URL.
        /// </summary>
        /// <param name="helpId">The help id.</param>
        /// <param name="chmFileName">Name of the CHM file.</param>
        /// <returns>System.String.</returns>
        /// <exception cref="HelpIdMapperException"></exception>
        public static string MapHelpId2Url(int helpId, string chmFileName)
        {
            // Returns the mk:@MSITStore URL for helpId from the #IVB and #STRINGS streams, or an
            // empty string when the id is absent.
            IStorage storage = null;
            IStream IVBStream = null;
            try
            {
                // Opened read-only while denying writers for the duration of the lookup.
                storage = (new TStorage() as ITStorage).StgOpenStorage(
                    chmFileName, IntPtr.Zero, InteropContants.STGM_READ | InteropContants.STGM_SHARE_DENY_WRITE,
                    IntPtr.Zero, 0);

                IVBStream = storage.OpenStream("#IVB", IntPtr.Zero, 0, 0);

                string strResult = string.Empty;
                using (PInt32 pSizeOfRead = new PInt32(0))
                {
                    // Read the size of the IVB file content
                    byte[] buf = new byte[4];   // 4 bytes for value type int
                    IVBStream.Read(buf, 4, pSizeOfRead.Pointer);
                    if (4 != pSizeOfRead.Value)
                    {
                        throw new HelpIdMapperException(helpId, chmFileName,
                            "#IVB file corrupt: file does not contain file size information.");
                    }
                    // A negative value makes the following allocation throw OverflowException,
                    // which reaches the caller wrapped in HelpIdMapperException.
                    int iIVBSize = BitConverter.ToInt32(buf, 0);

                    // Read the content of the IVB file
                    buf = new byte[iIVBSize];
                    IVBStream.Read(buf, iIVBSize, pSizeOfRead.Pointer);
                    IVBStream.Commit(0);
                    // Cleared so finally does not commit #IVB a second time, since the variable is
                    // reused for #STRINGS below.
                    Marshal.ReleaseComObject(IVBStream);
                    IVBStream = null;

                    // Check the failure files
                    if (pSizeOfRead.Value != iIVBSize)
                    {
                        throw new HelpIdMapperException(
                            helpId,
                            chmFileName,
                            "#IVB file corrupt: file size does not match real file size.");
                    }

                    // Calculate the count of the items in the IVB file
                    // IVB file mast like: [int HelpId][int StringOffset][int HelpId][int StringOffset]...[int HelpId][int StringOffset]
                    int iSignalCount = iIVBSize / 8;
                    // Stays -1 when no record matches. The method then returns an empty string
                    // rather than throwing, which is also the result when #IVB holds fewer than 8
                    // bytes.
                    int iStrOffset = -1;
                    // Records are 8 bytes each, and integer division drops a trailing partial
                    // record. Because of the break below, the first record with a matching id
                    // wins.
                    for (int iIndex = 0; iIndex < iSignalCount; iIndex++)
                    {
                        // Read from offset
                        if (helpId == BitConverter.ToInt32(buf, iIndex * 8))
                        {
                            iStrOffset = BitConverter.ToInt32(buf, iIndex * 8 + 4);

                            // Read the IVB string file
                            IVBStream = storage.OpenStream("#STRINGS", IntPtr.Zero, 0, 0);
                            // Origin 0 is STREAM_SEEK_SET, so the reported position must equal the
                            // offset. Any other position is reported as corruption.
                            IVBStream.Seek(iStrOffset, 0, pSizeOfRead.Pointer);

                            // Check the failure files
                            if (pSizeOfRead.Value != iStrOffset)
                            {
                                throw new HelpIdMapperException(helpId, chmFileName,
                                    "#STRING file corrupt: offset exceeds the file size.");
                            }

                            // Read the URL string
                            buf = new byte[26];
                            StringBuilder strUrlBuilder = new StringBuilder(32);
                            Decoder utf8Decoder = Encoding.UTF8.GetDecoder();
                            char[] chars = new char[Encoding.UTF8.GetMaxCharCount(26)];
                            // Only spaces and backslashes are rewritten. Example: "C:\Help
                            // Files\panel.chm" with stored name "a.htm" gives
                            // "mk:@MSITStore:C:/Help%20Files/panel.chm::a.htm".
                            strUrlBuilder.Append("mk:@MSITStore:").Append(chmFileName.Replace(" ", "%20").Replace("\\", "/")).Append("::");
                            // The name is read in 26-byte chunks until a zero byte. The result is
                            // non-empty once the prefix is appended, so an empty stored name still
                            // ends the loop.
                            do
                            {
                                IVBStream.Read(buf, 26, pSizeOfRead.Pointer);
                                if (0 == pSizeOfRead.Value)
                                {
                                    throw new HelpIdMapperException(helpId, chmFileName,
                                       "#STRING file corrupt: EOF reached.");
                                }

                                // Searches only the bytes read in this pass, so leftovers from a
                                // previous longer chunk in buf are ignored.
                                int iPosOfZero = Array.IndexOf<byte>(buf, 0, 0, pSizeOfRead.Value);
                                if (-1 < iPosOfZero)
                                {
                                    strResult = strUrlBuilder.Append(chars, 0, utf8Decoder.GetChars(buf, 0, iPosOfZero, chars, 0, true)).ToString();
                                }
                                else
                                {
                                    strUrlBuilder.Append(chars, 0, utf8Decoder.GetChars(buf, 0, pSizeOfRead.Value, chars, 0, false));
                                }
                            }
                            while (string.IsNullOrEmpty(strResult));
                            break;
                        }
                    }
                }// End using
                return strResult;
            }
            catch (StackOverflowException) { throw; }
            catch (OutOfMemoryException) { throw; }
            catch (HelpIdMapperException) { throw; }
            catch (Exception exp)
            {
                // Any other failure, such as a COM error while opening the file or a stream, is
                // wrapped so callers see only HelpIdMapperException, with the original as
                // InnerException.
                throw new HelpIdMapperException(helpId, chmFileName, exp);
            }
            finally
            {
                // Close the sub-storage
                if (null != IVBStream)
                {
                    IVBStream.Commit(0);
                    Marshal.ReleaseComObject(IVBStream);
                    IVBStream = null;
                }
                // Close the storage
                if (null != storage)
                {
                    storage.Commit(0);
                    Marshal.ReleaseComObject(storage);
                    storage = null;
                }
            }
        }

        #endregion

    }// End public class HelpIdMapper 

    /// <summary>
    /// PInt32 is used to pass int nullable to Storage API.
    /// </summary>
    internal class PInt32 : IDisposable
    {
        // Fields
        private IntPtr pInt = IntPtr.Zero;

        // Methods
        public PInt32(int value)
        {
            // Eight bytes, not four, because IStream.Seek writes the new position through this
            // pointer as a 64-bit value, while Read writes a 32-bit count. Value reads only the
            // low four bytes, which on little-endian Windows hold the position for offsets below
            // 2^31.
            this.pInt = Marshal.AllocCoTaskMem(8);
            this.Value = value;
        }

        /// <summary>
        /// Frees the buffer if Dispose was never called. Dispose can run more than once because it
        /// zeroes the pointer after freeing.
        /// </summary>
        ~PInt32()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            lock (this)
            {
                if (IntPtr.Zero != this.pInt)
                {
                    Marshal.FreeCoTaskMem(this.pInt);
                    this.pInt = IntPtr.Zero;
                }
            }
        }

        // Properties
        public IntPtr Pointer
        {
            get
            {
                return this.pInt;
            }
        }

        public int Value
        {
            get
            {
                return Marshal.ReadInt32(this.pInt);
            }
            set
            {
                Marshal.WriteInt32(this.pInt, value);
            }
        }

    }// End internal class PInt32

    /// <summary>
    /// Exception thrown when a help id cannot be resolved to a URL.
    /// </summary>
    public class HelpIdMapperException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HelpIdMapperException"/> class.
        /// </summary>
        /// <param name="helpId">The help id.</param>
        /// <param name="chmFileName">Name of the CHM file.</param>
        /// <param name="reason">The reason.</param>
        public HelpIdMapperException(int helpId, string chmFileName, string reason)
            : this(helpId, chmFileName, reason, null)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HelpIdMapperException"/> class.
        /// </summary>
        /// <param name="helpId">The help id.</param>
        /// <param name="chmFileName">Name of the CHM file.</param>
        /// <param name="inner">The inner.</param>
        public HelpIdMapperException(int helpId, string chmFileName, Exception inner)
            : this(helpId, chmFileName, string.Empty, inner)
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HelpIdMapperException"/> class.
        /// </summary>
        /// <param name="helpId">The help id.</param>
        /// <param name="chmFileName">Name of the CHM file.</param>
        /// <param name="reason">The reason.</param>
        /// <param name="inner">The inner.</param>
        private HelpIdMapperException(int helpId, string chmFileName, string reason, Exception inner)
            : base(
            string.Concat(
            "Error while resolving url:\r\nhelpId=", helpId.ToString(),
            ",\r\nchmFileName=\"", chmFileName, "\"",
            string.IsNullOrEmpty(reason) ? string.Empty : "\r\n" + reason), inner)
        {

        }

    }// End public class HelpIdMapperException 
}
