/*
 * Shared base for folder signature supplements. It holds the one signature value object that
 * derived classes overwrite and return. It also holds the folder preconditions: a Plus CPU, a
 * parent folder, not inside the Blocks folder, and a limited depth. It also provides the SHA-256
 * string hashing used for folder hierarchy names.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation
{
    internal class FolderSignatureSupplementBase : FailsafeSupplementObjectBase<IFolder>
    {
        protected readonly IFSignatureValue<uint> m_FolderSignatureValue;
        /// <summary>
        /// FolderLevel 6 still passes the depth check, and level 7 fails it.
        /// </summary>
        private const uint MaxDepthLevel = 6;

        public FolderSignatureSupplementBase(IFolder fObject) 
            : base(fObject)
        {
            m_FolderSignatureValue = new FSignatureValue<uint>(0);
        }

        protected bool SatisfiesFolderSignaturePreconditions =>
            FObject.Cpu.TypeInformation.IsPlus &&
            FObject.HasParentFolder &&
            FObject.IsInsideFolder(FailsafeProgramFolderType.Blocks) is false &&
            IsFolderDepthValid;

        /// <summary>
        /// The string is encoded as UTF-16 little-endian (Encoding.Unicode) before hashing. The
        /// 32-byte digest becomes "0x" followed by 64 uppercase hex digits. A new SHA256 instance
        /// is created and disposed on each call.
        /// </summary>
        protected string ComputeSha256(string valueToHash)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                var hashBytes = Encoding.Unicode.GetBytes(valueToHash);

                return "0x" + string.Concat(sha256.ComputeHash(hashBytes)
                    .Select(b => b.ToString("X2")));
            }
        }

        private bool IsFolderDepthValid => FObject.FolderLevel <= MaxDepthLevel;
    }
}
