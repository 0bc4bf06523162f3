/*
 * Computes a 32-bit interface signature for a wrapped object. A derived class supplies an ordered
 * list of strings, and Initialize chains a CRC-32 over them and stores the result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.Interface.SignatureService
{
    public abstract class InterfaceSignatureSupplementBase<TObject> : WeakSupplementBase<TObject>, IInterfaceSignatureSupplement where TObject : class
    {
        protected abstract ICollection<string> BuildInterfaceInfo();

        protected InterfaceSignatureSupplementBase(TObject tObject)
            : base(tObject)
        {
        }

        /// <summary>
        /// Derived Create methods call this after construction, so derived fields are already set
        /// when BuildInterfaceInfo runs. Until then InterfaceSignature stays 0.
        /// </summary>
        protected void Initialize()
        {
            InterfaceSignature = Calculate(BuildInterfaceInfo());
        }

        public uint InterfaceSignature { get; private set; }

        /// <summary>
        /// Gives eight uppercase hex digits, for example 255 becomes 0x000000FF.
        /// </summary>
        public string InterfaceSignatureUserFormatted => $"0x{InterfaceSignature:X08}";

        public static uint Calculate(IEnumerable<string> interfaceInfo)
        {
            var encoding = new ASCIIEncoding();
            // Each string's ASCII bytes go to Crc32.Calc with the running checksum as seed,
            // starting from 0. String order therefore matters, an empty list yields 0, and
            // non-ASCII characters encode as '?'.
            return interfaceInfo.Aggregate(0U, (curCheckSum, str) => Crc32.Calc(encoding.GetBytes(str), curCheckSum));
        }
    }
}
