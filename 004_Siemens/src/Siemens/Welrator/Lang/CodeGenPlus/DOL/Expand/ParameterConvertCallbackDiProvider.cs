/*
 * Builds the callback that adds debug information to each type conversion of an actual parameter
 * and gathers the conversion results for the call. Each callback invocation reads the conversion
 * source through the operand reader. It then gives the convert debug info creator a reader
 * delegate that appends to the same statement list, and returns that list. Non-null results after
 * conversion are kept, and FinalizeCall combines them with the and action and attaches the result
 * to the actual parameter as a BOOL operation result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using IDebugValue = Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue;
using IdentOperand = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    internal class ParameterConvertCallbackDiProvider : IParameterConvertCallbackProvider
    {
        private readonly IDebugOperandReader m_PlcOperandReader;
        /// <summary>
        /// Grows with each callback invocation that yields a result; FinalizeCall reads it but does
        /// not clear it.
        /// </summary>
        private readonly IList<IDebugOperand> m_ConvertRlos = new List<IDebugOperand>();
        private readonly int m_CompileUnitId;
        private readonly int m_ActualParameterId;
        private readonly Func<PlcOperandReaderAction, IConvertDebugInfoCreator>
                m_ConvertDebugInfoCreatorFactory;
        private readonly Func<IEnumerable<IDebugOperand>, IDebugOperand> m_AndAction;


        public ParameterConvertCallbackDiProvider(
            int compileUnitId,
            int actualParameterId,
            IDebugOperandReader plcOperandReader,
            Func<PlcOperandReaderAction, IConvertDebugInfoCreator> convertDebugInfoCreatorFactory,
            Func<IEnumerable<IDebugOperand>, IDebugOperand> andAction)
        {
            // The reader is not checked here; a null reader makes every callback return no
            // statements.
            if (convertDebugInfoCreatorFactory == null)
            {
                throw new ArgumentNullException("convertDebugInfoCreatorFactory");
            }
            if (andAction == null)
            {
                throw new ArgumentNullException("andAction");
            }

            m_PlcOperandReader = plcOperandReader;
            m_CompileUnitId = compileUnitId;
            m_ActualParameterId = actualParameterId;
            m_ConvertDebugInfoCreatorFactory = convertDebugInfoCreatorFactory;
            m_AndAction = andAction;
        }

        public ConvertCallback CreateConvertCallback()
        {
            return (convertInfo, convertSource, convertDestination, convertStatement) =>
            {
                if (null == m_PlcOperandReader)
                {
                    return Enumerable.Empty<IPlusStatement>();
                }
                // The source type drives every read in this invocation, including the string
                // length read.
                var operandType = convertInfo.SrcType;
                var tcsList = new List<IPlusStatement>();
                IDebugOperand debugOperand;
                // String to wide string conversions read only a fixed-size part of the source,
                // sized in ReadStringMaxCurLength.
                if (convertInfo.Operator == DOLExternal.MC7plus.PlusOperator.StrWStrConvert)
                {
                    debugOperand = ReadStringMaxCurLength(convertSource, operandType, tcsList);
                }
                else
                {
                    debugOperand = ReadDebugOperandImpl(convertSource, operandType, tcsList);
                }

                // Reads requested by the creator go through this delegate, so their statements
                // land in tcsList after those of the source read.
                PlcOperandReaderAction lambda =
                    (operand, type, bitSize) => ReadDebugOperandImpl(operand, type, tcsList, bitSize);

                var convertDebugInfoCreator = m_ConvertDebugInfoCreatorFactory(lambda);
                
                var resultInfo = convertDebugInfoCreator.CreateConvertDebugInfo(convertInfo, convertSource,
                    convertDestination, convertStatement, debugOperand);

                // A conversion without a result adds nothing, so FinalizeCall can return null even
                // after conversions ran.
                if (null != resultInfo.RloAfterConvert)
                {
                    m_ConvertRlos.Add(resultInfo.RloAfterConvert);
                }

                //This is the enumerable that the TCS part expects to be filled with 
                //the statements it produces
                return tcsList;
            };
        }

        private IDebugOperand ReadDebugOperandImpl(IdentOperand operand, TypeClass type, List<IPlusStatement> tcsStatements, uint? bitSize = null)
        {
            ReadDebugOperand<IDebugValue> readOperand;
            // Without a bit size the two-argument ReadOperand is used; with one, as the type
            // converter passes, the three-argument overload.
            if (false == bitSize.HasValue)
            {
                readOperand = m_PlcOperandReader.ReadOperand(operand, type);
            }
            else
            {
                //called by TypeConverter
                var typeBitSize = bitSize.Value;
                readOperand = m_PlcOperandReader.ReadOperand(operand, type, typeBitSize);
            }
            return NewReadOperand(tcsStatements, readOperand);
        }

        private IDebugOperand ReadStringMaxCurLength(IdentOperand operand, TypeClass type, List<IPlusStatement> tcsStatements)
        {
            // WSTRING reads 32 bits, any other type 16.
            var bitSize = (uint) (type == TypeClass.WELRATOR_TYPE_WSTRING ? 32 : 16);

            ReadDebugOperand<IDebugValue> readOperand = m_PlcOperandReader.ReadOperand(operand, type, bitSize);
            return NewReadOperand(tcsStatements, readOperand);
        }

        private static IDebugOperand NewReadOperand(List<IPlusStatement> tcsStatements,
            ReadDebugOperand<IDebugValue> readOperand)
        {
            // A failed read becomes a NullDebugOperand and adds no statements.
            if (null == readOperand)
            {
                var debugOperand = new NullDebugOperand();
                return debugOperand;
            }
            tcsStatements.AddRange(readOperand.PlusStatements);
            // The operand is tied to the first statement of the read, or to null when the read
            // produced none.
            return DebugOperand.NewReadOperand(readOperand.Value, readOperand.PlusStatements.FirstOrDefault());
        }
        
        public IDebugOperand FinalizeCall()
        {
            // No collected results means no combined value and nothing attached.
            if (!m_ConvertRlos.Any())
            {
                return null;
            }

            var result = m_AndAction(m_ConvertRlos);
            result.Attach(m_CompileUnitId, m_ActualParameterId, TypeClass.WELRATOR_TYPE_BOOL, UIdMeaning.OperationResult);

            return result;
        }
    }
}
