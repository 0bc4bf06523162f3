using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    interface IGlobalEvtaLinndCallTreeSerializationMapper
    {
        /// <summary>
        /// Maps the trees to their storage classes for serialization.
        /// </summary>
        GlobalEvtaLinndCallTreeStorageBase Map(IGlobalEvtaLinndCallTree globalEvtaLinndCallTree);

        BlockContextGroupStorageBase Map(IBlockContextGroup blockContextGroup);
    }
}
