/*
 * Computes one 32-bit signature for a plain safety code block from what it depends on outside
 * itself: used UDTs, called blocks, I/O addresses, global data block accesses, global constants
 * and named value types. Calculate builds one part value per category, each starting from its own
 * seed. It passes each part through Scramble and adds it to a running total. Part values come from
 * CrcCalc, which chains the ASCII text of each property through Crc32 in a fixed order. Interface
 * signatures are cached per instance in m_ItfSignatures, and an optional StringBuilder given to
 * Calculate collects an indented trace.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal class PlainSystemSignatureExternalDependencyCalculatorV0 : ISystemSignatureExternalDependencyCalculator
    {
        private readonly IDiverseModuleBitAddresses m_DiverseModuleBitAddresses;
        /// <summary>
        /// Lives as long as the instance, across Calculate calls; a later request for an interface
        /// already stored returns the stored value whatever filter and name functions that request
        /// passes.
        /// </summary>
        private readonly Dictionary<IInterface, uint> m_ItfSignatures = new Dictionary<IInterface, uint>();
        /// <summary>
        /// Replaced on every Calculate call; while null, DebugWrite produces no output at all.
        /// </summary>
        private StringBuilder m_DebugStringBuilder;

        /// <summary>
        /// ASCIIEncoding turns every non-ASCII character into '?', so texts that differ only in
        /// such characters feed identical bytes to Crc32.
        /// </summary>
        private readonly ASCIIEncoding m_CharEncoding = new ASCIIEncoding();

        public PlainSystemSignatureExternalDependencyCalculatorV0(IDiverseModuleBitAddresses diverseModuleBitAddresses)
        {
            m_DiverseModuleBitAddresses = diverseModuleBitAddresses;
        }

        public uint Calculate(IFPlainSourceBlock plainSourceBlock, StringBuilder debugStringBuilder = null)
        {
            if(plainSourceBlock == null)
            {
                throw new ArgumentNullException(nameof(plainSourceBlock));
            }

            m_DebugStringBuilder    = debugStringBuilder;
            // The result is 3 plus the scrambled value of each of the six parts below, so a change
            // in any single part changes the block signature.
            uint crc = 3;
            var plainCodeBlock      = plainSourceBlock.GetFBlock<IFCodeBlock>();

            // The ident manager stays registered until every part is computed, because the global
            // constant part searches through it.
            using (var identManager = plainCodeBlock.RegisterIdentManager(false))
            {
                var blockReferences     = plainCodeBlock.UsedReferences(BlockReferenceType.CodeBlocks, true);
                // The lookup pairs are inverted so that a block maps to its old name; ToDictionary
                // throws if two entries name the same block.
                var reverseLut          = plainCodeBlock.GetOldBlockNameLookupTable(blockReferences, false).ToDictionary(t => t.Value, t => t.Key);

                crc     = Scramble(GetUdtReferences(plainCodeBlock),                    crc);
                crc     = Scramble(GetCallReferences(plainCodeBlock, reverseLut),       crc);
                crc     = Scramble(GetIoReferences(plainCodeBlock),                     crc);
                crc     = Scramble(GetDbReferences(reverseLut, blockReferences),        crc);
                crc     = Scramble(GetGlobalConstantReferences(identManager),           crc);
                crc     = Scramble(GetNvtReferences(plainCodeBlock),                    crc);
            }

            return crc;
        }

        public static IEnumerable<IConstantWrapper> GetAllGlobalConstants(IFailsafeIdentManager identManager)
        {
            // The search is hierarchical, and Cast throws InvalidCastException on any found ident
            // that is not an IConstantWrapper.
            return identManager.GetIdentsByType(typeof(Welrator.Lang.IdentManager.DOLInternal.Ident.IGlobalConstant), true, IdentSearchMode.HierarchicalSearch).Cast<IConstantWrapper>();
        }
        /// <summary>
        /// Hook for the data block part: each distinct data block access reference folds the
        /// signature of its accessed member into crc, one after another.
        /// </summary>
        protected virtual uint OnCalculateDbReferences(IDictionary<IOfflineBlockBase, string> reverseLut, IFBlockReferences blockReferences, uint crc)
        {
            foreach (var blockAccess in blockReferences.OfType<IFDataBlockAccessReference>().Distinct())
            {
                crc = Scramble(GetSignatureFor(blockAccess.DataMember, reverseLut), crc);
            }

            return crc;
        }

        protected virtual IEnumerable<IUdt> GetAllUdts(IFCodeBlock plainCodeBlock)
        {
            // The legacy list is not deduplicated and the UDTs of interface members are appended
            // to it, so a UDT appearing twice is added to the UDT part twice.
            return plainCodeBlock.UsedReferences(BlockReferenceType.Udts, false).LegacyForPlainSystemSignatureCalculatorV0_AllUdts.Concat(plainCodeBlock.BlockInterface.AllMembers.Where(t => t.AreYouA(DataMemberContext.IsUdtInstance)).Select(t => t.Udt));
        }

        protected virtual uint OnCalculateNvtReferences(IFBlock fBlock, uint crc)
        {
            return 0;
        }

        protected uint Scramble(uint valToScramble, uint crc)
        {
            return Siemens.Welrator.Safety.Core.SignatureService.Scramble.Calc(valToScramble) + crc;
        }

        /// <summary>
        /// Writes the text at the given indent, then chains its ASCII bytes into Crc32 starting
        /// from crc; value must not be null, since ToString is called on it.
        /// </summary>
        protected uint CrcCalc(object value, uint crc, int level = 1)
        {
            var valueString = value.ToString();
            DebugWrite(level, () => valueString);
            return Siemens.Welrator.Safety.Interface.Common.Crc32.Calc(ConvertToCharArray(valueString), crc);
        }

        private byte[] ConvertToCharArray(string info)
        {
            return m_CharEncoding.GetBytes(info);
        }

        private uint GetNvtReferences(IFBlock fBlock)
        {
            uint crc  = 0;
            DebugWrite(0, () => "### NamedValueTypes-References ###");

            crc = OnCalculateNvtReferences(fBlock, crc);

            DebugWrite(1, () => "NamedValueTypes-References signature = " + crc);
            return crc;
        }

        private uint GetUdtReferences(IFCodeBlock plainCodeBlock)
        {
            uint crc = 19;
            DebugWrite(0, () => "### UDT-References ###");

            // Each UDT uses every section and its members' plain names; a repeated UDT hits the
            // cache but its value is still added again.
            foreach (var udt in this.GetAllUdts(plainCodeBlock))
            {
                crc = Scramble(GetSignatureFor(udt.TypeInterface, udt.Name, s => true, dm => dm.Name), crc);
            }

            DebugWrite(1, () => "UDT-References signature = " + crc);
            return crc;
        }

        private uint GetCallReferences(IFCodeBlock plainCodeBlock, IDictionary<IOfflineBlockBase,string> reverseLut)
        {
            // Only In, Out, InOut and Variables members of called blocks count, and the same
            // filter applies at every nesting level.
            Func<Section, bool> filterFunc  = s => s == Section.In  || s == Section.Out   || s == Section.InOut   || s == Section.Variables;

            uint crc                        = 11;
            DebugWrite(0, () => "### Call-References ###");
            var blockReferences             = plainCodeBlock.UsedReferences(BlockReferenceType.FunctionCall, true);

            foreach(var plain in GetAllCalledCodeBlocks(blockReferences))
            {
                // Members in the Variables section are hashed under the called block's old name
                // from reverseLut instead of their own; a block missing from the lookup throws
                // KeyNotFoundException.
                Func<IFDataMember, string> nameFunc = dm => dm.Section == Section.Variables ? reverseLut[plain.FBlock] : dm.Name;
                crc = Scramble(GetSignatureFor(plain.FBlock.BlockInterface, plain.FBlock.Name, filterFunc, nameFunc), crc);
            }

            DebugWrite(1, () => "Call-ReferenceCheckBlockReferenceses signature = " + crc);

            return crc;
        }

        private uint GetIoReferences(IFCodeBlock plainCodeBlock)
        {
            uint crc = 13;

            DebugWrite(0, () => "### IO-References ###");
            foreach (var addressStorage in plainCodeBlock.GetCurrentInputOutputReferences())
            {
                crc = Scramble(GetSignatureFor(addressStorage), crc);
            }

            DebugWrite(1, () => "IO-References signature = " + crc);
            return crc;
        }

        private uint GetDbReferences(IDictionary<IOfflineBlockBase, string> reverseLut, IFBlockReferences blockReferences)
        {
            uint crc = 29;

            DebugWrite(0, () => "### Global-Db-Access-References ###");
            crc = OnCalculateDbReferences(reverseLut, blockReferences, crc);

            DebugWrite(1, () => "Global-Db-Access-References signature = " + crc);
            return crc;
        }

        private uint GetGlobalConstantReferences(IFailsafeIdentManager identManager)
        {
            uint crc = 43;
            DebugWrite(0, () => "### Global-Constant-References ###");

            foreach (var globalConstant in GetAllGlobalConstants(identManager))
            {
                crc = Scramble(GetSignatureFor(globalConstant), crc);
            }

            DebugWrite(1, () => "Global-Constant-References signature = " + crc);
            return crc;
        }

        private IEnumerable<IFPlainBlock> GetAllCalledCodeBlocks(IFBlockReferences fBlockReferences)
        {
            // Blocks come from two sources: the plain extension of each called instance's code
            // block, and plain extensions derived from instruction references whose block is a
            // function; Distinct keeps each block once.
            return fBlockReferences.Select(t => t.Ident).OfType<ICalledInstanceInfo>().Select(t => t.CalledCodeBlock.GetFBlockExtension<IFPlainBlock>()).Concat(fBlockReferences.OfType<IFInstructionReference>().SelectMany(t => t.DerivedFBlocks.Select(x => x.FBlockExtension)).OfType<IFPlainBlock>().Where(t => t.FBlock is IFFunction)).Distinct();
        }

        private uint GetSignatureFor(IInterface iinterface, string debugName, Func<Section, bool> filterFunc, Func<IFDataMember, string> memberNameFunc)
        {
            uint crc    = 0;

            DebugWrite(1, () => debugName);

            // On a miss the signature is computed from seed 23 over the filtered top-level members
            // and then stored under the interface.
            if (!m_ItfSignatures.TryGetValue(iinterface, out crc))
            {
                crc = this.CalculateSignatureFor(iinterface, filterFunc, memberNameFunc);
                m_ItfSignatures.Add(iinterface, crc);
            }

            DebugWrite(2, () => debugName + " signature = " + crc);
            return crc;
        }

        private uint CalculateSignatureFor(IInterface iinterface, Func<Section, bool> filterFunc, Func<IFDataMember, string> memberNameFunc)
        {
            var crc = 23u;
            foreach (var interfaceMember in iinterface.Children.Where(t => filterFunc(t.Section)))
            {
                crc = Calculate(crc, interfaceMember, filterFunc, memberNameFunc);
            }
            return crc;
        }

        /// <summary>
        /// Per member, name from memberNameFunc, operand type, value and section are chained in
        /// that order, then filtered children follow depth-first. Only structures that are not UDT
        /// instances are descended into; a UDT instance contributes just its own entry.
        /// </summary>
        private uint Calculate(uint crc, IFDataMember interfaceMember, Func<Section, bool> filterFunc, Func<IFDataMember, string> memberNameFunc)
        {
            crc = CrcCalc(memberNameFunc(interfaceMember),  crc,    2);
            crc = CrcCalc(interfaceMember.TypeData.OperandType, crc,    2);
            crc = CrcCalc(interfaceMember.Value,            crc,    2);
            crc = CrcCalc(interfaceMember.Section,          crc,    2);

            if (interfaceMember.AreYouAAndNotB(DataMemberContext.IsStructure, DataMemberContext.IsUdtInstance))
            {
                foreach (var subInterfaceMember in interfaceMember.Children.Where(t => filterFunc(t.Section)))
                {
                    crc = Calculate(crc, subInterfaceMember, filterFunc, memberNameFunc);
                }
            }

            return crc;
        }

        private uint GetSignatureFor(IFailsafeAddressStorage addressStorage)
        {
            var accessType              = AccessType.Custom;
            var profisafeDataType       = ProfisafeDataType.Unknown;
            var isQualifierAddress      = false;

            // The lookup key pairs the overall bit address with whether the range is Input.
            // Addresses not found keep Custom, Unknown and false. A found reserved entry becomes
            // ProfisafeCommunication but keeps the Unknown data type.
            if(m_DiverseModuleBitAddresses.TryGetInfo(new DiverseModuleBitAddress(addressStorage.OverallBitAddress, (addressStorage.Range == OperandRange.Input)), out var info))
            {
                accessType          = AccessType.ProfisafeCommunication;

                if (!info.IsReserved)
                {
                    profisafeDataType    = info.DiverseFChannel.ProfisafeDataType;
                }

                isQualifierAddress   = info.IsQualifier;
            }

            // Seed 17; the five fields are chained in this order, so reordering them changes every
            // I/O signature.
            uint crc = CrcCalc(addressStorage.Range, 17);
            crc = CrcCalc(addressStorage.OverallBitAddress, crc);
            crc = CrcCalc(isQualifierAddress, crc);
            crc = CrcCalc(accessType, crc);
            crc = CrcCalc(profisafeDataType, crc);
            return crc;
        }

        private uint GetSignatureFor(IConstantWrapper globalConstant)
        {
            // A global constant is identified by its tag's name, data type name and value, chained
            // from seed 47.
            uint crc = 47;
            var tag = globalConstant.BLTag;

            crc = CrcCalc(tag.Name,         crc);
            crc = CrcCalc(tag.DataTypeName, crc);
            crc = CrcCalc(tag.Value,        crc);
            return crc;
        }

        private uint GetSignatureFor(IFDataMember blockAccess, IDictionary<IOfflineBlockBase, string> reverseLut)
        {
            // Seed 31, then the dotted identifier, operand type, whether the owning block is a
            // data block and whether the member is a structure.
            uint crc = CrcCalc(GetIdentifierFor(blockAccess, reverseLut),   31);
            crc      = CrcCalc(blockAccess.TypeData.OperandType, crc);
            crc      = CrcCalc(blockAccess.Block is IFDataBlock, crc);
            crc      = CrcCalc(blockAccess.AreYouA(DataMemberContext.IsStructure), crc);
            return crc;
        }

        private string GetIdentifierFor(IFDataMember accessedMember, IDictionary<IOfflineBlockBase, string> reverseLut)
        {
            // Builds a dotted path: the owning block's old name from reverseLut when the member
            // has a block, then each ancestor down to the member.
            var sb = new StringBuilder();

            if (accessedMember.HasBlock)
            {
                sb.Append(reverseLut[accessedMember.Block]);
                sb.Append(".");
            }
            AppendName(sb, accessedMember);
            return sb.ToString();
        }

        private void AppendName(StringBuilder sb, IFDataMember accessedMember)
        {
            if (accessedMember.HasParent)
            {
                AppendName(sb, accessedMember.Parent);
                sb.Append(".");
            }
            // A name is wrapped in double quotes unless it already starts with one; for example,
            // parent s and member x in a block with old name B give B."s"."x".
            var attach = "\"";
            if (accessedMember.Name.StartsWith(attach))
            {
                attach = "";
            }
            sb.Append(attach + accessedMember.Name + attach);
        }

        /// <summary>
        /// Indents with one tab per level; with no builder, s is never invoked, because the
        /// null-conditional call skips evaluating its argument.
        /// </summary>
        protected void DebugWrite(int tabs, Func<string> s)
        {
            for (int i = 0; i < tabs; i++)
            {
                m_DebugStringBuilder?.Append("\t");
            }
            m_DebugStringBuilder?.AppendLine(s());
        }
    }
}
