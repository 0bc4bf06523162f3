/*
 * Computes a 32-bit signature for a fail-safe runtime group from the block numbers and
 * function-block IDs of its control calls, driver blocks, send and receive calls and communication
 * copy DB. Each contributing item XORs its values into one accumulator and then rotates it left by
 * one bit, so the result depends on the order of the items as well as their values. Calculate
 * first collects send and receive call nodes from the program nets. It then runs an optional first
 * part and a second part, each with an init value chosen from the cycle number, and finishes with
 * one more rotation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// Its only state is the runtime group, and each Calculate call rescans the nets, so calls with
    /// different cycle values do not affect each other.
    /// </summary>
    class FailsafePlzCalculator : IFailsafePlzCalculator
    {
        public IFailsafeRuntimegroup Rtg { get; set; }

        /// <summary>
        /// A driver that appears only in the input list or only in the output list mixes in 3. A
        /// driver whose instance DB appears in both lists mixes in 1 on its input pass and 2 on its
        /// output pass.
        /// </summary>
        const int PlzDriverFakrorIn = 3;
        const int PlzDriverFakrorOut = 3;
        const int PlzDriverFakrorInout1 = 1;
        const int PlzDriverFakrorInout2 = 2;

        public FailsafePlzCalculator(IFailsafeRuntimegroup rtg)
        {
            Rtg = rtg;
        }

        /// <summary>
        /// Rotates left by one bit: bit 31 moves to bit 0, so 0x80000001 becomes 0x00000003.
        /// </summary>
        private UInt32 RotateLeft32(UInt32 x)
        {
            // uint combined with int widens both to long, so the sign-extended mask still isolates
            // only bit 31 of x.
            const int highestBit = unchecked((int)0x80000000);
            return (x & highestBit) == 0 ? x << 1 : (x << 1) | 1;
        }

        /// <summary>
        /// Returns 0 without scanning when the group has no program. Otherwise the cycle value
        /// picks the init value mixed into each step: 0x84CA for the cycle's own part and 0xFFFF
        /// for the parts of later cycles.
        /// </summary>
        public UInt32 Calculate(Int16 cycle)
        {
            UInt32 plz4 = 0;
            UInt32 dbinit = 0;

            List<FNode> receiveBlkCallInstr = new List<FNode>();
            List<FNode> sendBlkCallInstr = new List<FNode>();

            var program = Rtg.Program;
            if (program == null)
            {
                return 0;
            }

            // make lists with all receive and send calls
            foreach (var net in Rtg.ProgramProxy.Nets)
            {
                foreach (var node in net.Nodes.OfType<FNode>())
                {
                    if (node != null)
                    {
                        if (node.IsCallOperation())
                        {
                            bool useInterface;
                            IFBlock block = node.GetCalledBlock(out useInterface);

                            // Without KnowHow no call is classified, so every send and receive
                            // contribution is skipped.
                            if (program.KnowHow != null)
                            {
                                if (program.KnowHow.IsRcvBlk(block))
                                {
                                    receiveBlkCallInstr.Add(node);
                                }

                                // This is a separate check from the receive test, so a block
                                // recognized as both kinds goes into both lists. List order
                                // follows net and node order, which matters because of the
                                // rotations.
                                if (program.KnowHow.IsSendBlk(block))
                                {
                                    sendBlkCallInstr.Add(node);
                                }
                            }
                        }
                    }
                }
            }

            // first part, only from the second cycle on
            if (cycle > 1)
            {
                // For example, cycle 2 runs this part with 0x84CA and the second part with 0xFFFF,
                // while cycle 1 skips this part and uses 0x84CA below.
                if (cycle == 2)
                {
                    dbinit = 0x84CA;
                }
                else if (cycle >= 3)
                {
                    dbinit = 0xFFFF;
                }

                // These steps must keep this order; swapping two contributors changes which bits
                // get shifted and gives a different signature.
                CalcPLZ4Ctrl2(ref plz4, dbinit);
                CalcPLZ4DriverOut(ref plz4, dbinit);
                CalcPLZ4SendFirst(ref plz4, sendBlkCallInstr);

                if (Rtg.AlgInfo != null && Rtg.CopyDb != null)
                {
                    // This part always passes marker 2 and 0xFFFF, whatever the cycle.
                    CalcPLZ4Algcom(Rtg.CopyDb, 2, 0xFFFF, ref plz4);
                }
            }

            // second part
            if (cycle == 1)
            {
                // For a cycle value below 1 neither branch runs, so dbinit stays 0 and the second
                // part mixes in 0 where an init value would go.
                dbinit = 0x84CA;
            }
            else if (cycle >= 2)
            {
                dbinit = 0xFFFF;
            }

            CalcPLZ4Ctrl1(ref plz4, dbinit);

            if (Rtg.AlgInfo != null && Rtg.CopyDb != null)
            {
                // dbinit is at most 0xFFFF here, so the narrowing cast loses no bits.
                CalcPLZ4Algcom(Rtg.CopyDb, 1, (ushort)dbinit, ref plz4);
            }

            CalcPLZ4DriverIn(ref plz4, dbinit);
            CalcPLZ4Rcv(ref plz4, dbinit, receiveBlkCallInstr);
            CalcPLZ4SendSecond(ref plz4, dbinit, sendBlkCallInstr);

            // rol 1
            plz4 = RotateLeft32(plz4);

            return plz4;
        }

        /// <summary>
        /// Mixes in the communication copy DB. The DB init value, the instance DB number and the
        /// function-block ID go into a separate temp that is rotated once, then XORed with the
        /// partner group's copy DB number. Nothing changes when the instance, its block or its
        /// instance DB is missing.
        /// </summary>
        private void CalcPLZ4Algcom(IFBlockInstance rtgcom, uint cycle, ushort dbinit, ref UInt32 sig)
        {
            IFailsafeInternProgram iProgram = Rtg.ProgramIntern as IFailsafeInternProgram;
            if (rtgcom != null && rtgcom.Block != null && rtgcom.Idb != null)
            {
                // The cycle argument is the marker 1 or 2 naming the part, not the calculator's
                // cycle count.
                sig ^= cycle;

                UInt32 temp = 0;

                temp ^= dbinit;

                UInt32 baust = (UInt32)rtgcom.Idb.BlockNumber;
                temp ^= baust;
                UInt16 fc_fb_nr = (UInt16)iProgram.GetFbid(rtgcom.Block);
                temp ^= fc_fb_nr;

                // ROL 1
                temp = RotateLeft32(temp);

                // Because temp was rotated first, this number enters unshifted while the values
                // above enter shifted by one bit.
                UInt32 WC_Comm_DB = (UInt32)GetRtgComDBNr();
                temp ^= WC_Comm_DB;

                // XOR with existing
                sig ^= temp;

                // ROL 1
                sig = RotateLeft32(sig);
            }
        }


        /// <summary>
        /// Asks the program for the partner group via GetAlg4AlgComm with argument 1 and returns
        /// the block number of that group's copy instance DB. It returns 0 when the partner, its
        /// copy DB or its instance DB is absent, which then leaves temp unchanged.
        /// </summary>
        private int GetRtgComDBNr()
        {
            int retValue = 0;
            IFailsafeInternProgram iProgram = Rtg.ProgramIntern as IFailsafeInternProgram;
            IFailsafeRuntimegroup other = iProgram.GetAlg4AlgComm(Rtg, 1);
            if (other != null && other != this && other.CopyDb != null && other.CopyDb.Idb != null)
            {
                retValue = other.CopyDb.Idb.BlockNumber;
            }
            return retValue;
        }

        /// <summary>
        /// XORs the init value, the control-1 instance DB number and its function-block ID, then
        /// rotates. Example: sig 0, init 0xFFFF, DB 5, ID 3 gives 0xFFF9, rotated to 0x1FFF2.
        /// </summary>
        private void CalcPLZ4Ctrl1(ref UInt32 sig, UInt32 dbinitc)
        {
            IFailsafeInternProgram iProgram = Rtg.ProgramIntern;
            if (Rtg.Ctrl1Call != null && Rtg.Ctrl1Call.Block != null && Rtg.Ctrl1Call.Idb != null)
            {
                sig ^= dbinitc;

                int const_ctrl1 = Rtg.Ctrl1Call.Idb.BlockNumber;
                sig ^= (UInt32)const_ctrl1;

                UInt32 fc_fb_nr = (UInt32)iProgram.GetFbid(Rtg.Ctrl1Call.Block);
                sig ^= fc_fb_nr;

                // ROL 1
                sig = RotateLeft32(sig);
            }
        }

        /// <summary>
        /// Like the control-1 step, but it also mixes in the number of the DB named F_GLOBDB. The
        /// lookup happens even when no control-2 call exists.
        /// </summary>
        private void CalcPLZ4Ctrl2(ref UInt32 sig, UInt32 dbinitc)
        {
            var program = Rtg.Program;
            IFailsafeInternProgram iProgram = Rtg.ProgramIntern;

            // Constant GLOBDB
            int const_globdb = 0;
            // A missing DB leaves the number at 0, which XORs as a no-op.
            IOfflineBlockBase globDb = program.GetBlock(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DB, "F_GLOBDB");
            if (globDb != null)
            {
                const_globdb = globDb.BlockNumber;
            }

            if (Rtg.Ctrl2Call != null && Rtg.Ctrl2Call.Idb != null)
            {
                sig ^= dbinitc;

                int const_ctrl2 = Rtg.Ctrl2Call.Idb.BlockNumber;
                sig ^= (UInt32)const_ctrl2;

                sig ^= (UInt32)const_globdb;

                UInt32 fc_fb_nr = (UInt32)iProgram.GetFbid(Rtg.Ctrl2Call.Block);
                sig ^= fc_fb_nr;

                // ROL 1
                sig = RotateLeft32(sig);
            }
        }

        /// <summary>
        /// One XOR-and-rotate round per output driver, in list order.
        /// </summary>
        private void CalcPLZ4DriverOut(ref UInt32 sig, UInt32 dbinitc)
        {
            IFailsafeInternProgram iProgram = Rtg.ProgramIntern;
            int count = Rtg.DriverBlocksOut.Count;
            for (int i = 0; i < count; i++)
            {
                IFCodeBlock block = Rtg.DriverBlocksOut[i].Block;
                IFDataBlock idb = Rtg.DriverBlocksOut[i].Idb;

                bool isInout = false;
                UInt32 factor = PlzDriverFakrorOut;
                for (int j = 0; j < Rtg.DriverBlocksIn.Count; j++)
                {
                    // The interface-typed comparison is reference equality, so only the same
                    // instance DB object counts as shared.
                    if (Rtg.DriverBlocksIn[j] != null && Rtg.DriverBlocksIn[j].Idb == idb)
                    {
                        factor = PlzDriverFakrorInout2;
                        isInout = true;
                        break;
                    }
                }

                sig ^= factor;

                // Shared drivers always use 0xFFFF here, even in a cycle that would otherwise
                // supply 0x84CA.
                if (isInout)
                {
                    sig ^= 0xFFFF;
                }
                else
                {
                    sig ^= dbinitc;
                }

                int const_driver_out = idb.BlockNumber;
                sig ^= (UInt32)const_driver_out;

                UInt32 fc_fb_nr = (UInt32)iProgram.GetFbid(block);
                sig ^= fc_fb_nr;

                // ROL 1
                sig = RotateLeft32(sig);
            }
        }

        /// <summary>
        /// One round per input driver; unlike output drivers, it always uses the cycle's init
        /// value, even for shared drivers.
        /// </summary>
        private void CalcPLZ4DriverIn(ref UInt32 sig, UInt32 dbinitc)
        {
            IFailsafeInternProgram iProgram = Rtg.ProgramIntern;
            int count = Rtg.DriverBlocksIn.Count;
            for (int i = 0; i < count; i++)
            {
                IFCodeBlock block = Rtg.DriverBlocksIn[i].Block;
                IFDataBlock idb = Rtg.DriverBlocksIn[i].Idb;

                UInt32 factor = PlzDriverFakrorIn;
                for (int j = 0; j < Rtg.DriverBlocksOut.Count; j++)
                {
                    if (Rtg.DriverBlocksOut[j] != null && Rtg.DriverBlocksOut[j].Idb == idb)
                    {
                        factor = PlzDriverFakrorInout1;
                        break;
                    }
                }

                sig ^= factor;
                sig ^= dbinitc;

                int const_driver_in = idb.BlockNumber;
                sig ^= (UInt32)const_driver_in;

                UInt32 fc_fb_nr = (UInt32)iProgram.GetFbid(block);
                sig ^= fc_fb_nr;

                // ROL 1
                sig = RotateLeft32(sig);
            }
        }

        /// <summary>
        /// First-part round per send call: marker 2 and a fixed 0xFFFF, then the instance DB number
        /// and the called block's function-block ID.
        /// </summary>
        private void CalcPLZ4SendFirst(ref UInt32 sig, List<FNode> sendBlkCallInstr)
        {
            IFailsafeInternProgram iProgram = Rtg.ProgramIntern;
            foreach (FNode sendNode in sendBlkCallInstr)
            {
                bool useInterface;
                IFBlock block = sendNode.GetCalledBlock(out useInterface);

                IFDataBlock dbInstance = sendNode.GetIDB();

                sig ^= 2;
                sig ^= 0xFFFF;

                // Without an instance DB only its number is skipped; the marker and ID are still
                // mixed in and the rotation still happens.
                if (dbInstance != null)
                {
                    int const_blocknumbers = dbInstance.BlockNumber;
                    sig ^= (UInt32)const_blocknumbers;
                }

                UInt32 fc_fb_nr = (UInt32)iProgram.GetFbid(block);
                sig ^= fc_fb_nr;

                // ROL 1
                sig = RotateLeft32(sig);
            }
        }

        /// <summary>
        /// Second-part round per send call: marker 1 with the cycle's init value.
        /// </summary>
        private void CalcPLZ4SendSecond(ref UInt32 sig, UInt32 dbinitc, List<FNode> sendBlkCallInstr)
        {
            IFailsafeInternProgram iProgram = Rtg.ProgramIntern;
            foreach (FNode sendNode in sendBlkCallInstr)
            {
                bool useInterface;
                IFBlock block = sendNode.GetCalledBlock(out useInterface);

                IFDataBlock dbInstance = sendNode.GetIDB();

                sig ^= 1;
                sig ^= dbinitc;

                if (dbInstance != null)
                {
                    int const_blocknumbers = dbInstance.BlockNumber;
                    sig ^= (UInt32)const_blocknumbers;
                }

                UInt32 fc_fb_nr = (UInt32)iProgram.GetFbid(block);
                sig ^= fc_fb_nr;

                // ROL 1
                sig = RotateLeft32(sig);
            }
        }

        /// <summary>
        /// Receive calls mix in no marker constant, only the init value, the instance DB number and
        /// the function-block ID.
        /// </summary>
        private void CalcPLZ4Rcv(ref UInt32 sig, UInt32 dbinitc, List<FNode> receiveBlkCallInstr)
        {
            IFailsafeInternProgram iProgram = Rtg.ProgramIntern;
            foreach (FNode rcvNode in receiveBlkCallInstr)
            {
                bool useInterface;
                IFBlock block = rcvNode.GetCalledBlock(out useInterface);

                IFDataBlock dbInstance = rcvNode.GetIDB();

                sig ^= dbinitc;

                if (dbInstance != null)
                {
                    int const_blocknumbers = dbInstance.BlockNumber;
                    sig ^= (UInt32)const_blocknumbers;
                }

                UInt32 fc_fb_nr = (UInt32)iProgram.GetFbid(block);
                sig ^= fc_fb_nr;

                // ROL 1
                sig = RotateLeft32(sig);
            }
        }
    }
}
