/*
 * Supplies a failsafe data block fixed at construction and finds the coded member in it by the
 * ident's path names without the first one. Unlike the cover strategies, it registers nothing on
 * the coded tree.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Entities.CodedInterface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies
{
    internal class FailsafePlainDbParameterBuildingStrategy: GlobalRoutedValueBuildingStrategyBase
    {
        private readonly IFDataBlock m_DataBlock;
        private readonly ICodedInterface m_CodedInterface;

        /// <summary>
        /// The base constructor runs before these null checks, so it receives the arguments before
        /// they are checked.
        /// </summary>
        public FailsafePlainDbParameterBuildingStrategy(TypeClass plainDataType, IIdentWrapper identWrapper, CrossRefLocation plainXrefLocation, IInterfaceValueFactory interfaceValueFactory, IFDataBlock dataBlock, ICodedInterface codedInterface) : base(plainDataType, identWrapper, plainXrefLocation, interfaceValueFactory)
        {
            if (null == dataBlock)
            {
                throw new ArgumentNullException("dataBlock");
            }
            if (null == codedInterface)
            {
                throw new ArgumentNullException("codedInterface");
            }
            m_CodedInterface = codedInterface;
            m_DataBlock = dataBlock;
        }

        protected override IFDataBlock GetDataBlock()
        {
            // Returns the same block on every call, with no side effect.
            return m_DataBlock;
        }

        protected override ICompileInterfaceMember GetVariableInDataBlock()
        {
            // For a path of two names, only the second reaches the coded interface lookup.
            return m_CodedInterface.GetCodedVariableFor(((IInterfaceAccessInfo) PlainIdentWrapper).GetSinglePathNames().Skip(1));
        }
    }
}
