/*
 * Records, for each move statement, how many array elements it copies, storing the count in an
 * array-element-number service held by the compile context. For PMOV the count is taken from
 * source and destination and kept only when both agree. For PMOVR the operand whose type rid
 * matches a rid constant decides the count, and the second entry point takes the operand directly.
 * Counts are the product of the member's array dimensions, and zero means no array, so nothing is
 * recorded.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;


namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// Provides methods to add the array element count of PMOV and PMOVR statements to the compile context.
    /// </summary>
    internal class MoveComplexDataArrayInfoHandler : IMoveComplexDataArrayInfoHandler
    {
        /// <summary>
        /// This is an explicit interface implementation, callable only through the interface, and
        /// operations other than PMOV and PMOVR are ignored.
        /// </summary>
        void IMoveComplexDataArrayInfoHandler.AddArrayLengthInfoToCompileContext(IPlusStatement statement, 
            Siemens.Welrator.PlcLanguages.BlockLogic.ICompileContext compileContext, 
            ICompileContextServiceFactory compileContextServiceFactory)
        {
            if (statement.Operation == PlusOperator.PMOV)
            {
                int srcCount = GetArrayElementCount(statement.Operands[1].Operand);
                int destCount = GetArrayElementCount(statement.Operands[2].Operand);
                // Both sides must be arrays of the same total size: source 12 and destination 12
                // is recorded, while 12 and 10, or 0 and 0, are not.
                if (destCount > 0 && destCount == srcCount)
                {
                    AddArrayInfoToCompileContextService(statement.UId, srcCount, compileContext, compileContextServiceFactory);
                }
            }
            else if (statement.Operation == PlusOperator.PMOVR)
            {
                // Statement with Rid
                IConstant ridConstant = statement.Operands[1].Operand as IConstant;
                IOperand movSrcOperand = statement.Operands[3].Operand as IOperand;
                IOperand movDestOperand = statement.Operands[2].Operand as IOperand;
                // Operand 1 holds the rid, operand 2 the destination and operand 3 the source;
                // when neither matches, nothing is recorded.
                IOperand operand = GetOperandWithMatchingRId(ridConstant, movSrcOperand, movDestOperand);
                if (operand != null)
                {
                    int count = GetArrayElementCount(operand);
                    if (count > 0)
                    {
                        AddArrayInfoToCompileContextService(statement.UId, count, compileContext, compileContextServiceFactory);
                    }
                }
            }
        }

        void IMoveComplexDataArrayInfoHandler.AddArrayLengthInfoToCompileContext(
            int statementUid, 
            IIdent actualOperand,
            Siemens.Welrator.PlcLanguages.BlockLogic.ICompileContext compileContext, 
            ICompileContextServiceFactory compileContextServiceFactory)
        {
            int count = GetArrayElementCount(actualOperand);
            if(count > 0)
            {
                AddArrayInfoToCompileContextService(statementUid, count, compileContext, compileContextServiceFactory);
            }
        }

        private static void AddArrayInfoToCompileContextService(int statementUid, 
            int countDest, 
            Siemens.Welrator.PlcLanguages.BlockLogic.ICompileContext compileContext, 
            ICompileContextServiceFactory compileContextServiceFactory)
        {
            IArrayElementNumberInfoService service = compileContext.GetService<IArrayElementNumberInfoService>();
            // The service is created lazily and registered in the context, so later statements in
            // the same context reuse it; with no service and no factory the count is silently
            // dropped.
            if (service == null && compileContextServiceFactory != null)
            {
                service = compileContextServiceFactory.CreateArrayElementNumberInfoService();
                compileContext.AddService<IArrayElementNumberInfoService>(service);
            }
            if (service != null)
            {
                service.AddArrayElementNumberInfoMoveStruct(statementUid, countDest);
            }  
        }

        private static int GetArrayElementCount(IIdent operand)
        {
            // Operands that are not storages, or that have no member, count as zero.
            ISimaticStorage storage = operand as ISimaticStorage;
            IMember member = (storage != null) ? storage.GetMember() : null;
            if(member == null)
            {
                return 0;
            }

            ITypeData typeData = member.TypeData;
            if(!typeData.IsArray)
            {
                return 0;
            }

            IDimension[] dimensions = typeData.ArrayDimensions;
            if (dimensions == null || dimensions.Length == 0)
            {
                return 0;
            }
            // Each dimension's element count is multiplied in, so dimensions of 4 and 3 elements
            // give 12; the product is built in uint and cast to int.
            uint result = 1;
            for (int i = 0; i < dimensions.Length; ++i)
            {
                result *= TypeDataUtilities.ElementCount(dimensions[i], true);
            }

            return (int)result;
        }

        private static IOperand GetOperandWithMatchingRId(
            IConstant ridConstant, 
            IOperand srcOperand, 
            IOperand destOperand)
        {
            // Check rid of source operand
            uint? ridConstValue = ridConstant?.ConstantValue?.UDintVal;
            uint? srcOperandRid = srcOperand?.Type?.Rid;
            // This is a nullable comparison, so when neither side has a value they compare equal
            // and the source is returned; the source is checked before the destination.
            if (ridConstValue == srcOperandRid)
            {
                return srcOperand;
            }

            // Check rid of dest operand
            uint? destOperandRid = destOperand?.Type?.Rid;
            if (ridConstValue == destOperandRid)
            {
                return destOperand;
            }

            return null;
        }
    }
}
