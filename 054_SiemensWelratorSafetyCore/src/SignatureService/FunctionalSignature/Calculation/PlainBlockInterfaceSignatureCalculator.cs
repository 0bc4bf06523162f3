/*
 * Computes the interface signature of a block written in plain source, choosing the calculation by
 * block kind. An instance data block of a function block goes through the IDB calculation, while a
 * plain source data block and every other block go through the assigned-only calculation. Before
 * that, the block is stored as the plain block. Where the plain source extension links a coded
 * block, that block is stored as the coded one, so the base calculation can read both. The CRC is
 * then closed to give the result.
 */
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Core.Common.Visualization;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Interfaces;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.UdtExtensions;
using Siemens.Welrator.Safety.Interface.Globals;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Telemetry;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal class PlainBlockInterfaceSignatureCalculator : BaseBlockInterfaceSignatureCalculator
    {
        public PlainBlockInterfaceSignatureCalculator(IBlockInterfaceSignatureCalculatorFactory blockInterfaceSignatureCalculatorFactory, IDataMemberConverter dataMemberConverter, IFSignatureFactory signatureFactory, IDataMemberResolver dataMemberResolver, IInterfaceMemberDescriptionBuild interfaceMemberDescriptionBuild) 
            : base(blockInterfaceSignatureCalculatorFactory, dataMemberConverter, signatureFactory, dataMemberResolver, interfaceMemberDescriptionBuild)
        {
        }

        /// <summary>
        /// Hands this calculator to the factory along with the member pair, so the calculation data
        /// is created for this calculator.
        /// </summary>
        public override IBisCalculationData CreateBisCalculationData(IFDataMember dataMember, ICompileInterfaceMember compileInterfaceMember) 
        {
            return this.BlockInterfaceSignatureCalculatorFactory.GetBisCalculatorData(this, dataMember, compileInterfaceMember);
        }

        public override IFSignatureValue CalculateInterfaceSignature(IFSignatureCrc crcCalculator, IFBlock block, FSignatureTypeGroup fSignatureTypeGroup) 
        {
            // An instance DB whose HasFunctionBlock is false skips this branch and is handled
            // below according to its own extension, like any other block.
            if (block is IFInstanceDataBlock idb && idb.HasFunctionBlock)
            {
                // Associated plain IDBs
                if (idb.FunctionBlock.FBlockExtension is IFPlainSourceBlock && block.FBlockExtension is IFPlainSourceInstanceDb && ((IFPlainSourceInstanceDb)block.FBlockExtension).HasCodedBlock) //in case of SI with TI a IFPlainSourceInstanceDb can also occur
                {
                    // m_CodedBlock is assigned only here and in the two matching branches below;
                    // when no coded block is linked, this call leaves it as it was.
                    m_CodedBlock = ((IFPlainSourceInstanceDb)block.FBlockExtension).CodedBlock.DataBlock;
                }

                m_PlainBlock = block;
                // The same plain block is passed twice to the relevancy checker factory, and
                // crcCalculator goes by ref, so the calculation may replace the instance that is
                // finished below.
                this.CheckForDataAndCalculateForIdb(block.Name, ref crcCalculator, this.BlockInterfaceSignatureCalculatorFactory.GetInterfaceMemberRelevancyChecker(fSignatureTypeGroup, m_PlainBlock, m_PlainBlock), fSignatureTypeGroup);
            }
            else if (block.FBlockExtension is IFPlainSourceDb) // This could associated plain DBs or stand-alone DBs
            {
                if (((IFPlainSourceDb)block.FBlockExtension).HasCodedBlock) // In case of stand-alone DB
                {
                    m_CodedBlock = ((IFPlainSourceDb)block.FBlockExtension).CodedBlock.DataBlock;
                }

                m_PlainBlock = block;
                this.CheckForDataAndCalculateAssignedOnly(block.Name, ref crcCalculator, this.BlockInterfaceSignatureCalculatorFactory.GetInterfaceMemberRelevancyChecker(fSignatureTypeGroup, m_PlainBlock, m_PlainBlock), fSignatureTypeGroup);
            }
            else // This could associated plain FC/FB or stand-alone FC/FB
            {
                // The type check runs before the cast, so the cast only happens on an
                // IFPlainSourceBlock; blocks with any other extension are calculated without
                // setting a coded block.
                if (block.FBlockExtension is IFPlainSourceBlock && ((IFPlainSourceBlock)block.FBlockExtension).HasCodedBlock) // In case of no stand-alone FC/FB
                {
                    var codedBlock = ((IFPlainSourceBlock)block.FBlockExtension).CodedBlock;
                    m_CodedBlock = codedBlock.FBlock;
                }

                m_PlainBlock = block;
                this.CheckForDataAndCalculateAssignedOnly(block.Name, ref crcCalculator, this.BlockInterfaceSignatureCalculatorFactory.GetInterfaceMemberRelevancyChecker(fSignatureTypeGroup, m_PlainBlock, m_PlainBlock), fSignatureTypeGroup);
            }

            // Ends the CRC on whatever instance the calculation left in crcCalculator.
            return crcCalculator.CalcFuncSigCRC_End();
        }
    }
}
