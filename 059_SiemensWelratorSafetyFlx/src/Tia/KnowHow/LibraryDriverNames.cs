/*
 * Holds four fixed name strings.
 */
using Siemens.Welrator.Safety.Interface.Attributes;


namespace Siemens.Welrator.Safety.Flx.Tia.KnowHow
{
    [CrcCheck(0x79630157)]
    public class LibraryDriverNames
    {
        public static readonly string QBAD = "QBAD";
        /// <summary>
        /// The values of QBADgen and QUALIFIERSgen differ from their field names, so callers must
        /// compare against the strings.
        /// </summary>
        public static readonly string QBADgen = "QSTATUS";
        public static readonly string QUALIFIERSgen = "RIOforFA_VALUE_STATUS";
        public static readonly string DISABLED = "DISABLED";  
    }
}
