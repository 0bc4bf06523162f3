/*
 * Computes a CRC32 signature for a block's interface. It walks every data member of the block
 * interface depth-first, lets a subclass append text fragments for each member together with a
 * position number, and feeds those fragments to the CRC in order. Each step passes the previous
 * checksum back in, starting from 0. The final value is written to the interface's Signature and
 * also returned. The position counter is instance state that is reset at the start of every
 * Calculate call. The connection and caching parameters are not read.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Common.FEngineDlc;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Core.SignatureService.InterfaceSignature
{
    internal abstract class InterfaceChecksumCalculator : ISignatureCalculator
    {
        /// <summary>
        /// Advances once for each member that has children, just before descending into its first
        /// child. For root members A (children a1, a2) and B, A gets 0, then a1, a2 and B all get
        /// 1.
        /// </summary>
        private uint m_Postition;
        /// <summary>
        /// ASCII is used, so characters outside ASCII in names or values are encoded as '?' before
        /// hashing.
        /// </summary>
        private readonly Encoding m_Encoding = new ASCIIEncoding();

        public uint Calculate(IFObject blockFObject, bool useCachingIfPossible = true)
        {
            return Calculate(blockFObject, null, useCachingIfPossible);
        }

        public uint Calculate(IFObject blockFObject, IFailsafeConnection connection, bool useCachingIfPossible = true)
        {
            IFBlock fBlock = blockFObject as IFBlock;

            // Any object that is not an IFBlock, including null, raises ArgumentException.
            if (!(blockFObject is IFBlock))
            {
                throw new ArgumentException("blockFObjectis no a IFBlock!");
            }

            m_Postition = 0;
            ICollection<string> interfaceInfoList = new List<string>();

            IBlockInterface blockInterface = fBlock.BlockInterface;

            foreach (IFDataMember dm in blockInterface.Children)
            {
                DetermineInterfaceInfo(dm, interfaceInfoList);
            }

            uint checksum = 0;
            // Every fragment, including each " " separator, is hashed as its own byte array in
            // list order, so the order of fragments changes the result.
            foreach (string interfaceInfoElement in interfaceInfoList)
            {
                checksum = Crc32.Calc(m_Encoding.GetBytes(interfaceInfoElement), checksum);
            }

            // Side effect: the computed value is stored on the block interface as well as
            // returned.
            blockInterface.Signature = checksum;
            return checksum;
        }

        /// <summary>
        /// Subclasses decide which fields make up each member's fragments.
        /// </summary>
        protected abstract void AppendInterfaceParameter(IFDataMember dm, uint position, ICollection<string> interfaceInfoList);

        private void DetermineInterfaceInfo(IFDataMember parentDataMember, ICollection<string> interfaceInfoList)
        {
            AppendInterfaceParameter(parentDataMember, m_Postition, interfaceInfoList);

            bool firstElement = true;
            foreach (IFDataMember childDataMember in parentDataMember.Children)
            {
                if (firstElement)
                {
                    m_Postition++;
                    firstElement = false;
                }
                DetermineInterfaceInfo(childDataMember, interfaceInfoList);
            }
        }
    }
}
