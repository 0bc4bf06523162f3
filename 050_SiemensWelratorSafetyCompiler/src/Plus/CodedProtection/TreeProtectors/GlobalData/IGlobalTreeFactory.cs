using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    /// <summary>
    /// Provides the possibility to create needed global objects
    /// </summary>
    internal interface IGlobalTreeFactory : ICallAndAccessTreeFactory, IGlobalTreeHelperFactory, IGlobalFProgramContextFactory
    {
        /// <summary>
        /// Creates an empty IGlobalContextLocalAccessRecord
        /// </summary>
        /// <returns>the IGlobalContextLocalAccessRecord</returns>
        IGlobalContextLocalAccessRecord CreateGlobalContextLocalAccessRecord();

        /// <summary>
        /// Creates a IGlobalContextLocalAccessSubRecord, from the given parameters
        /// </summary>
        /// <param name="itemType">The item type</param>
        /// <param name="length">The length</param>
        /// <param name="position">The position</param>
        /// <param name="offset">The offset</param>
        /// <returns>The IGlobalContextLocalAccessSubRecord</returns>
        IGlobalContextLocalAccessSubRecord CreateGlobalContextLocalAccessSubRecord(GlobalContextLocalAccessSubItemType itemType, int length, int position, uint offset);

        /// <summary>
        /// Creates a IGlobalContextLocalAccessSubRecordSimpleMember, from the given paramenters
        /// </summary>
        /// <param name="itemType">The item type</param>
        /// <param name="position">The position</param>
        /// <param name="correctionMember">The corrction member</param>
        /// <returns>The new IGlobalContextLocalAccessSubRecordSimpleMember</returns>
        IGlobalContextLocalAccessSubRecordSimpleMember CreateGlobalContextLocalAccessSubRecordSimpleMember(GlobalContextLocalAccessSubItemType itemType, int position, ICompileInterfaceMember correctionMember);

    }
}
