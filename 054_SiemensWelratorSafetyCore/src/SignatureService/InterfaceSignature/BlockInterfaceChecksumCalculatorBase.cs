/*
 * Builds a checksum over a fail-safe block's interface and stores it on that interface. Calculate
 * walks the interface's data members depth first and lets the derived class append each member's
 * tokens to one shared list through AppendInterfaceParameter. It then hands the list to
 * InterfaceSignatureCalculator for a CRC32 and writes the result to BlockInterface.Signature
 * before returning it. Neither Calculate overload looks at the connection or caching arguments, so
 * every call recomputes and persists.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.InterfaceSignature
{
    internal abstract class BlockInterfaceChecksumCalculatorBase : ISignatureCalculator
    {

        /// <summary>
        /// Derived classes add the tokens for one member, and the order and text of what they add
        /// decide the checksum.
        /// </summary>
        protected abstract void AppendInterfaceParameter(IFDataMember dm, uint position, ICollection<string> interfaceInfoList);

        public uint Calculate(IFObject blockFObject, IFailsafeConnection connection, bool useCachingIfPossible = true)
        {
            return Calculate(blockFObject, useCachingIfPossible);
        }

        public uint Calculate(IFObject obj, bool useCachingIfPossible = true)
        {
            uint interfaceCheckSum = InterfaceSignatureCalculator.Calculate(BuildInterfaceInfo(obj));
            Persist(obj, interfaceCheckSum);
            return interfaceCheckSum;
        }

        protected ICollection<string> BuildInterfaceInfo(IFObject obj)
        {
            IFBlock fBlock = obj as IFBlock;

            // Any object that is not a block is rejected here, so Persist can cast without a check
            // when it is reached through Calculate.
            if (!(obj is IFBlock))
            {
                throw new ArgumentException("objis no a IFBlock!");
            }

            // The position counter is shared by reference across the whole walk, not reset per
            // top-level member.
            uint position = (uint)0;
            ICollection<string> infoList = new List<string>();

            foreach (IFDataMember fDataMember in fBlock.BlockInterface.Children)
            {
                DetermineInterfaceInfo(fDataMember, infoList, ref position);
            }

            return infoList;
        }

        protected void Persist(IFObject obj, uint interfaceCheckSum)
        {
            ((IFBlock)obj).BlockInterface.Signature = interfaceCheckSum;
        }

        private void DetermineInterfaceInfo(IFDataMember parentDataMember, ICollection<string> interfaceInfoList, ref uint position)
        {
            AppendInterfaceParameter(parentDataMember, position, interfaceInfoList);

            // Position grows only when a member with children opens its child list, so siblings
            // without children share one number. Example: roots A (children a1, a2) and B give A
            // at 0, a1 and a2 at 1, and B at 1.
            bool firstMember = true;
            foreach (IFDataMember fDataMember in parentDataMember.Children)
            {
                if (firstMember)
                {
                    position++;
                    firstMember = false;
                }

                DetermineInterfaceInfo(fDataMember, interfaceInfoList, ref position);
            }
        }
    }
}
