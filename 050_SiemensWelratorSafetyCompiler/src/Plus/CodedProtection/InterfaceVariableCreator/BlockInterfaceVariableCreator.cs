/*
 * Adds failsafe protection variables to block interfaces and writes coded start values into
 * pre-coded data members. ProtectInterface and ProtectFobInterfaces both hand each code block to
 * an interface creator made fresh by the coded-protection factory, and the fob path opens and
 * disposes one edit session per runtime group. InitializePreCodedVariable codes a plain value as
 * plain * 0x7B35 plus a fixed b-signature: First for members in the static section, Last for any
 * other. It writes the result through the data member resolver with a converter chosen by operand
 * type. Array members get one value per element, offset by the element's local position.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.DataTypes;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using FailsafeFixedBSignatureType = Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection.FailsafeFixedBSignatureType;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.InterfaceVariableCreator
{
    internal class BlockInterfaceVariableCreator : IBlockInterfaceVariableCreatorInternal
    {
        private readonly IIdentifierMappingFactory m_IdentifierMappingFactory;
        private readonly IFailsafeCodedProtectionFactory m_FailsafeCodedProtectionFactory;
        private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFailsafeObjectFactory;
        private readonly IDataMemberResolver m_DataMemberResolver;

        /// <summary>
        /// Every dependency is required; a null argument throws ArgumentNullException naming it.
        /// </summary>
        public BlockInterfaceVariableCreator(IIdentifierMappingFactory identifierMappingFactory, 
                                             IFailsafeCodedProtectionFactory failsafeCodedProtectionFactory,
                                             ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory,
                                             IDataMemberResolver dataMemberResolver)
        {
            if (identifierMappingFactory == null)
            {
                throw new ArgumentNullException("identifierMappingFactory");
            }
            if (failsafeCodedProtectionFactory == null)
            {
                throw new ArgumentNullException("failsafeCodedProtectionFactory");
            }
            if (supplementCachingFailsafeObjectFactory == null)
            {
                throw new ArgumentNullException("supplementCachingFailsafeObjectFactory");
            }
            if (dataMemberResolver == null)
            {
                throw new ArgumentNullException("dataMemberResolver");
            }

            m_IdentifierMappingFactory = identifierMappingFactory;
            m_FailsafeCodedProtectionFactory = failsafeCodedProtectionFactory;
            m_SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
            m_DataMemberResolver = dataMemberResolver;
        }

        public void ProtectInterface(IFCodedBlock codedBlock, ICompileInterfaceEditSession interfaceEditSession)
        {
            // A block whose FBlock is not an IFCodeBlock, including a null FBlock, is skipped
            // without error.
            var fblock = codedBlock.FBlock as IFCodeBlock;
            if (fblock != null)
            {
                AddProtectionVariablesToInterface(fblock, interfaceEditSession);
            }
        }

        public void InitializePreCodedVariable(long plainValue, ICompileInterfaceMember codedDataMember)
        {
            if (codedDataMember == null)
                throw new ArgumentNullException("codedDataMember");

            // Precoded data blocks are initialized only when they are IFFunctionBlocks or IFSharedDataBlocks
            if ((codedDataMember.Block is IFFunctionBlock) || (codedDataMember.Block is IFSharedDataBlock))
            {
                // Arrays are coded element by element; any other member is written as one value.
                if (codedDataMember.AreYouA(DataMemberContext.Array))
                {
                    InitializePreCodedArray(plainValue, codedDataMember);
                }
                else
                {
                    IBSignature fixedBSignature = GetFixedFirstOrLastBSignature(codedDataMember);
                    // Example: plain value 3 with a fixed signature of 20 is written as 3 * 0x7B35
                    // + 20.
                    SetValue(codedDataMember, plainValue * 0x7B35 + fixedBSignature.BSignatureValue);
                }
            }
        }

        /// <summary>
        /// Each child gets its own fixed signature, looked up for that child rather than for the
        /// array.
        /// </summary>
        private void InitializePreCodedArray(long plainValue, ICompileInterfaceMember codedDataMember)
        {
            foreach (var actMember in codedDataMember.Children)
            {
                IBSignature fixedBSignatureArrayMember = GetFixedFirstOrLastBSignature(actMember);
                // Example: plain value 1, signature 100 and local position 2 give 0x7B35 + 102.
                SetValue(actMember, plainValue * 0x7B35 + fixedBSignatureArrayMember.BSignatureValue + actMember.LocalPosition);
            }
        }

        /// <summary>
        /// Each runtime group's fob gets its own edit session, and the using block disposes it as
        /// soon as that fob's variables are added. The fob's block must be an IFCodeBlock; anything
        /// else makes the cast throw InvalidCastException.
        /// </summary>
        public void ProtectFobInterfaces(ICodedTree codedTree)
        {
            foreach (IFRuntimegroup runtimegroup in codedTree.RuntimeGroups)
            {
                IInstructionBlock instructionBlock = codedTree.GetFob(runtimegroup);

                using (ICompileInterfaceEditSession editSession = instructionBlock.CompileInterface.CreateEditSession())
                {
                    AddProtectionVariablesToInterface((IFCodeBlock)instructionBlock.Block, editSession);
                }
            }
        }

        private void SetValue(ICompileInterfaceMember dataMemberToWrite, long value)
        {
            // The converter is picked from the member's operand type, and the converted value is
            // written to the resolved data member, not to the interface member passed in.
            ICodedProtectionValueConverter valueConverter = m_FailsafeCodedProtectionFactory.CreateValueConverter(dataMemberToWrite.TypeData.OperandType);
            IFDataMember resolvedCodedDataMember = m_DataMemberResolver.ResolveDataMember(dataMemberToWrite);
            resolvedCodedDataMember.SetValue(valueConverter.ConvertValue(value));
        }

        private void AddProtectionVariablesToInterface(IFCodeBlock codeBlock, ICompileInterfaceEditSession interfaceEditSession)
        {
            // A new interface creator is requested for every block; it adds the protection
            // parameters through the caller's edit session, which this method neither opens nor
            // closes.
            IInterfaceVariableCreator fsInterfaceCreator = m_FailsafeCodedProtectionFactory.CreateInterfaceCreator();
            fsInterfaceCreator.CreateInterfaceParameters(codeBlock, interfaceEditSession);
        }

        private IBSignature GetFixedFirstOrLastBSignature(ICompileInterfaceMember codedDataMember)
        {
            // Members in the static section take the First fixed signature; every other section
            // takes Last.
            FailsafeFixedBSignatureType fixedBSignatureType = GetSectionOf(codedDataMember) == Section.Static ? FailsafeFixedBSignatureType.First : FailsafeFixedBSignatureType.Last;
            IIdentifierMappingToBSignature bSignatureMapping = m_IdentifierMappingFactory.CreateBSignatureMapping(codedDataMember, fixedBSignatureType);
            return bSignatureMapping.GetOrCreateBSignature();
        }

        private Section GetSectionOf(ICompileInterfaceMember codedDataMember)
        {
            // The member is first mapped back with a new DataMemberResolverInternal, not the
            // injected resolver. The section is then read from the interface guideline of the
            // coded protection extension that the caching factory returns for the member's block.
            ICompileInterfaceMember compileInterfaceMemberResolved = new DataMemberResolverInternal().UnResolve<ICompileInterfaceMember>(codedDataMember);
            return m_SupplementCachingFailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(compileInterfaceMemberResolved.Block).LibraryFixedInterfaceGuideline.GetSectionOf(compileInterfaceMemberResolved);
        }
    }
}
