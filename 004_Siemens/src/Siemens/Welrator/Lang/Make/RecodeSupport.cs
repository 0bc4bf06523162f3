/*
 * Re-targets a signed, optionally encrypted library code block to the current PLC's target seed.
 * Recode asks RecodeUtility whether the block already matches. If not, it backs up or restores the
 * unencrypted MC7plus and optimize-info bytes through expando attributes, verifies the stored
 * signature and decrypts with the library key when one exists. The plain code then passes through
 * a CRC stream and a length counter into a composite stream that copies it to one wrapping stream
 * per output: core, simulation and, when the target supports it, vPLC. The outputs, CRCs, MAC,
 * family keys and target seed are written back onto the block's loadable binary and attributes.
 */
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.BusinessLogic.IecplExtensions;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Commands;
using Siemens.Welrator.PlcLanguages.PlusCodeGenerator;
using Siemens.Welrator.PlcLanguages.UDTLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.IO;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.LoadableWriter.Internal;

namespace Siemens.Welrator.Lang.Make
{
    static class RecodeSupport
    {
        /// <summary>
        /// recodes a protected library code block for the current target and stores the target id
        /// </summary>
        /// <param name="plusCodeBlock">loadable instance from which we want to get code</param>
        /// <returns>false if the signature check of the code fails</returns>
        internal static bool Recode(IPlusCodeBlock plusCodeBlock)
        {
            // A missing block, or one without a stored signature, is not handled as a protected
            // library block, so nothing is changed and true is returned as success.
            if (plusCodeBlock == null)
                return true;

            byte[] signature = GetSignature(plusCodeBlock);
            if (signature == null)
                return true;

            VelvoTroVersionInfo vi = plusCodeBlock.PLC.VersionInfo;
            byte[] tag;
            // The out tag separates the cases below: null means the backups were never taken, and
            // non-null means the fields were already overwritten by an earlier recode and must be
            // restored first.
            if (RecodeUtility.IsRecoded(plusCodeBlock, vi.TargetSeed, out tag))
                return true;   // the data are valid for given target Id

            // On the first recode, the untouched bytes are saved before the code below overwrites
            // both fields, so a later recode for another target can start again from them.
            if (tag == null)
            { 
                // store the original data for the caching of encrypted library block 
                SetExpandoBlockAttribute(plusCodeBlock, "LibraryCodeblockCodeBackup", ((IPlusLoadableCodeBlockBinary)plusCodeBlock.LoadableBinary).GetMC7Plus(PlusBinaryType.Unencrypted).ToCoreBlob());
                SetExpandoBlockAttribute(plusCodeBlock, "LibraryCodeblockOptiInfoBackup", ((IPlusLoadableCodeBlockBinary)plusCodeBlock.LoadableBinary).GetOptimizeInfo(PlusBinaryType.Unencrypted).ToCoreBlob());
            }
            else 
            {
                // restore data to freshly decode the data for another target. The decrypt loads data only from MC7 field and opti info field
                byte[] bin = GetExpandoBlockAttribute<CoreBlob>(plusCodeBlock, "LibraryCodeblockCodeBackup").ReadToArray();
                ((IPlusLoadableCodeBlockBinary)plusCodeBlock.LoadableBinary).SetMC7Plus(bin, PlusBinaryType.Unencrypted);
                byte[] optiInfoBin = GetExpandoBlockAttribute<CoreBlob>(plusCodeBlock, "LibraryCodeblockOptiInfoBackup").ReadToArray();
                ((IPlusLoadableCodeBlockBinary)plusCodeBlock.LoadableBinary).SetOptimizeInfo(optiInfoBin, PlusBinaryType.Unencrypted);
            }

            ILibraryTasks lt = new LibraryTasks();
            Stream mc7PlusStream = new MemoryStream(((IPlusLoadableCodeBlockBinary)plusCodeBlock.LoadableBinary).GetMC7Plus(PlusBinaryType.Unencrypted));
            // The signature is checked over the backed-up or restored MC7plus bytes before any
            // decryption; on a mismatch, false is returned and the fields keep those plain bytes.
            if (!lt.CheckSignature(mc7PlusStream, signature))
            {
                lt.Dispose();
                return false;
            }

            // CheckSignature has read the stream, so it is rewound before it is read again for
            // decryption or copying.
            mc7PlusStream.Position = 0;
            byte[] libKey = GetLibKey(plusCodeBlock);
            // With no library key attribute, the code bytes are copied on as they are.
            if (libKey != null)
                mc7PlusStream = lt.GetDecryptedStream(mc7PlusStream, libKey);// have to split decryption and encryption
            lt.Dispose();

            //the ctr is taken from the first encrypting stream.
            byte[] ctr = null;


            // The target info decides whether a third, vPLC output is produced; otherwise
            // SetDataWithoutVPlcBinary writes only the core and simulation outputs.
            if (!AdditionalBinaryHelper.IsVPlcBinarySupported((VELVOTROInfo)plusCodeBlock.CoreObject.GetTargetInfo()))
            {
                SetDataWithoutVPlcBinary(plusCodeBlock, vi, mc7PlusStream, ((IPlusLoadableCodeBlockBinary)plusCodeBlock.LoadableBinary));
            }
            else
            {
                MemoryStream MC7plusCore = new MemoryStream();
                MemoryStream MC7plusSim = new MemoryStream();
                MemoryStream vPlcMc7plus = new MemoryStream();
                MemoryStream optiCore = new MemoryStream();
                MemoryStream optiSim = new MemoryStream();
                MemoryStream vPlcOpti = new MemoryStream();
                DlcLocater locater = plusCodeBlock.DlcLocater();
                var factory = locater.LoadDlc<Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.IFactory>("Siemens.Simatic.PlcLanguages.MC7plus.Factory");
                // Creation order matters. The first WrapStream call with a non-zero CsiMode sets
                // ctr from its stream's MAC, and every later wrapper is created with that same
                // value, so all outputs share one MAC, which is stored as binary.MAC. The vPLC
                // wrappers pass csiMode 0 and so write plain bytes straight into their memory
                // streams.
                using (Stream esCore = WrapStream(factory, MC7plusCore, vi.PublicId, vi.TargetId, vi.CsiMode, ref ctr))
                using (Stream esSim = WrapStream(factory, MC7plusSim, vi.SimPublicId, vi.SimTargetId, vi.CsiMode, ref ctr))
                using (Stream esVPlcCode = WrapStream(factory, vPlcMc7plus, null, null, 0, ref ctr))
                using (Stream esOptiCore = WrapStream(factory, optiCore, vi.PublicId, vi.TargetId, vi.CsiMode, ref ctr))
                using (Stream esOptiSim = WrapStream(factory, optiSim, vi.SimPublicId, vi.SimTargetId, vi.CsiMode, ref ctr))
                using (Stream esVPlcOpti = WrapStream(factory, vPlcOpti, null, null, 0, ref ctr))
                {
                    // The length calculator sits in front of the composite stream, so the count it
                    // reports reflects the bytes it receives once, not once per output copy.
                    var mc7lengthCalculator = new LengthCalculator(new CompositeStream(new[] { esCore, esSim, esVPlcCode }));
                    // The CRC streams are the entry points of both chains, so CrcCode and CrcOpti
                    // are computed from the data as it enters, before it is split into the wrapped
                    // outputs.
                    using (CrcStream crcOsMC7plus = factory.CreateCrcStream(mc7lengthCalculator))
                    using (CrcStream crcOsOpti = factory.CreateCrcStream(new CompositeStream(new[] { esOptiCore, esOptiSim, esVPlcOpti })))
                    {
                        // This copies from the stream's current position to its end, either the
                        // rewound signed bytes or the decrypted stream.
                        mc7PlusStream.CopyTo(crcOsMC7plus);
                        // The Unencrypted optimize-info field still holds the backed-up or
                        // restored bytes at this point; it is overwritten only after the streams
                        // are closed.
                        byte[] optiData = ((IPlusLoadableCodeBlockBinary)plusCodeBlock.LoadableBinary).GetOptimizeInfo(PlusBinaryType.Unencrypted);
                        crcOsOpti.Write(optiData, 0, optiData.Length);
                        ((IPlusLoadableBinary)plusCodeBlock.LoadableBinary).CrcOpti = crcOsOpti.GetCurrentCrc();
                        ((IPlusLoadableBinary)plusCodeBlock.LoadableBinary).CrcCode = crcOsMC7plus.GetCurrentCrc();
                    }

                    ((IPlusLoadableCodeBlockBinary)plusCodeBlock.LoadableBinary).SetUnencryptedCodeBinaryLength(mc7lengthCalculator.CountOfWrittenBytes);
                }
                ((IPlusLoadableBinary)plusCodeBlock.LoadableBinary).MAC = ctr;
                ((IPlusLoadableCodeBlockBinary)plusCodeBlock.LoadableBinary).SetMC7Plus(MC7plusCore.ToArray(), PlusBinaryType.Unencrypted);
                ((IPlusLoadableCodeBlockBinary)plusCodeBlock.LoadableBinary).SetMC7Plus(MC7plusSim.ToArray(), PlusBinaryType.SimLibrary);
                ((IPlusLoadableCodeBlockBinary)plusCodeBlock.LoadableBinary).SetMC7Plus(vPlcMc7plus.ToArray(), PlusBinaryType.VPLCUnencrypted);
                ((IPlusLoadableCodeBlockBinary)plusCodeBlock.LoadableBinary).SetOptimizeInfo(optiCore.ToArray(), PlusBinaryType.Unencrypted);
                ((IPlusLoadableCodeBlockBinary)plusCodeBlock.LoadableBinary).SetOptimizeInfo(optiSim.ToArray(), PlusBinaryType.SimLibrary);
                ((IPlusLoadableCodeBlockBinary)plusCodeBlock.LoadableBinary).SetOptimizeInfo(vPlcOpti.ToArray(), PlusBinaryType.VPLCUnencrypted);

                ((IPlusLoadableCodeBlockBinary)plusCodeBlock.LoadableBinary).SetFamilyKey(WriteStreamToArray(vi.WritePublicPlcKey), PlusBinaryType.Unencrypted);
                ((IPlusLoadableCodeBlockBinary)plusCodeBlock.LoadableBinary).SetFamilyKey(WriteStreamToArray(vi.WritePublicSimKey), PlusBinaryType.SimLibrary);
                // This records the target seed the block was recoded for, next to the backups kept
                // for a later re-target.
                SetExpandoBlockAttribute(plusCodeBlock, "LibraryCodeBlockTargetID", vi.TargetSeed.ToCoreBlob());
            }
            return true;
        }

        /// <summary>
        /// This is the same pipeline as the vPLC branch of Recode, but with two outputs per field
        /// (core and simulation); it writes into the binary that Recode casts from the same block.
        /// </summary>
        private static void SetDataWithoutVPlcBinary(IPlusCodeBlock plusCodeBlock, VelvoTroVersionInfo vi, Stream mc7PlusStream,
            IPlusLoadableCodeBlockBinary binary)
        {
            MemoryStream MC7plusCore = new MemoryStream();
            MemoryStream MC7plusSim = new MemoryStream();
            MemoryStream optiCore = new MemoryStream();
            MemoryStream optiSim = new MemoryStream();
            DlcLocater locater = plusCodeBlock.DlcLocater();
            var factory = locater.LoadDlc<Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.IFactory>("Siemens.Simatic.PlcLanguages.MC7plus.Factory");
            // ctr starts as null so that the first wrapper created below sets the MAC shared by
            // all four outputs.
            byte[] ctr = null;
            using (Stream esCore = WrapStream(factory, MC7plusCore, vi.PublicId, vi.TargetId, vi.CsiMode, ref ctr))
            using (Stream esSim = WrapStream(factory, MC7plusSim, vi.SimPublicId, vi.SimTargetId, vi.CsiMode, ref ctr))
            using (Stream esOptiCore = WrapStream(factory, optiCore, vi.PublicId, vi.TargetId, vi.CsiMode, ref ctr))
            using (Stream esOptiSim = WrapStream(factory, optiSim, vi.SimPublicId, vi.SimTargetId, vi.CsiMode, ref ctr))
            {
                var mc7lengthCalculator = new LengthCalculator(new CompositeStream(new[] { esCore, esSim }));
                using (CrcStream crcOsMC7plus = factory.CreateCrcStream(mc7lengthCalculator))
                using (CrcStream crcOsOpti = factory.CreateCrcStream(new CompositeStream(new[] { esOptiCore, esOptiSim })))
                {
                    mc7PlusStream.CopyTo(crcOsMC7plus);
                    byte[] optiData = binary.GetOptimizeInfo(PlusBinaryType.Unencrypted);
                    crcOsOpti.Write(optiData, 0, optiData.Length);
                    binary.CrcOpti = crcOsOpti.GetCurrentCrc();
                    binary.CrcCode = crcOsMC7plus.GetCurrentCrc();
                }
                // The code length is set only after both CRC streams have been disposed.
                binary.SetUnencryptedCodeBinaryLength(mc7lengthCalculator.CountOfWrittenBytes);
            }
            binary.MAC = ctr;
            binary.SetMC7Plus(MC7plusCore.ToArray(), PlusBinaryType.Unencrypted);
            binary.SetMC7Plus(MC7plusSim.ToArray(), PlusBinaryType.SimLibrary);
            binary.SetOptimizeInfo(optiCore.ToArray(), PlusBinaryType.Unencrypted);
            binary.SetOptimizeInfo(optiSim.ToArray(), PlusBinaryType.SimLibrary);

            // Each family key comes from a writer delegate on the version info and is captured as
            // bytes for the matching binary type.
            binary.SetFamilyKey(WriteStreamToArray(vi.WritePublicPlcKey), PlusBinaryType.Unencrypted);
            binary.SetFamilyKey(WriteStreamToArray(vi.WritePublicSimKey), PlusBinaryType.SimLibrary);
            SetExpandoBlockAttribute(plusCodeBlock, "LibraryCodeBlockTargetID", vi.TargetSeed.ToCoreBlob());
        }


        /// <summary>
        /// This runs the writer against a fresh memory stream and returns everything it wrote; a
        /// writer that writes nothing yields an empty array.
        /// </summary>
        private static byte[] WriteStreamToArray(Action<Stream> writeAction)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                writeAction(ms);
                return ms.ToArray();
            }
        }


        /// <summary>
        /// With csiMode 0, the original stream is returned unwrapped and tag is left unchanged.
        /// Otherwise, a call with a null tag adopts the new stream's MAC as tag, and later calls
        /// pass that tag into CreateCsiStream and keep it as it is.
        /// </summary>
        private static Stream WrapStream(Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.IFactory factory, Stream origStream, object pubId, object targetId, int csiMode, ref byte[] tag)
        {
            if (csiMode == 0)
                return origStream;

            CsiStream ret = factory.CreateCsiStream(origStream, pubId, targetId, csiMode, tag);
            if (tag == null)
                tag = ret.GetMac();//store result for the next call.
            return ret;
        }


        static byte[] GetLibKey(IBlock block)
        {
            // A null blob gives a null key, which Recode treats as code that needs no decryption.
            CoreBlob blob = GetExpandoBlockAttribute<CoreBlob>(block, "LibraryCodeblockEncryptionKey");
            return blob?.ReadToArray();
        }

        static byte[] GetSignature(IBlock block)
        {
            // A null blob gives a null signature, which makes Recode return early without changes.
            CoreBlob signatureBlob=GetExpandoBlockAttribute<CoreBlob>(block, "LibraryCodeblockSignature");
            return signatureBlob?.ReadToArray();
        }

        /// <summary>
        /// This is a direct cast: it throws if the block does not implement IExpandoAttributeAccess
        /// or the stored value is not a T, while a null value passes through for reference types.
        /// </summary>
        static T GetExpandoBlockAttribute<T>(IBlock block, string expandoAttribute)
        {
            return (T)((IExpandoAttributeAccess)block).GetExpandoBlockAttribute(expandoAttribute);
        }

        /// <summary>
        /// The value is stored as given; the callers pass CoreBlob values.
        /// </summary>
        static void SetExpandoBlockAttribute(IBlock block, string expandoAttribute, object value)
        {
            ((IExpandoAttributeAccess)(block)).SetExpandoBlockAttribute(expandoAttribute, value);
        }
    }
}
