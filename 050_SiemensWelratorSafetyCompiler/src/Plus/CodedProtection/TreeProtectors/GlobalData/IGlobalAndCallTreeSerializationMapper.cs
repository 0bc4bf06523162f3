using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    interface IGlobalAndCallTreeSerializationMapper
    {
        /// <summary>
        /// Maps the trees to their storage classes for serialization.
        /// </summary>
        GlobalAndCallTreeStorageBase Map(IGlobalAndCallTree globalAndCallTree);

        BlockContextGroupStorageBase Map(IBlockContextGroup blockContextGroup);
    }
}
