using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// Storage ident that points at a block, identified by the block ident's reference id.
    /// </summary>
    public interface IBlockAccess : ISimaticStorage
    {
        /// <summary>
        /// The reference id of the accessed block's ident.
        /// </summary>
        [ReaderMode_ReadAllowedAttribute()]
        int BlockIdentRefID { get; }

        /// <summary>
        /// With this method you can access the ICoreObject of the block this access object is refering to.
        /// </summary>
        /// <returns>The ICoreObject of the refered block</returns>
        /// <remarks>IBlockAccess objects must know the core object of the refered (accessed) block.
        /// The way how an IIdent is instantiated can cause two different problems (bugs):
        /// 1. If it is instantiated by <see cref="IIdentManagerInternal.AssignExistingIdent(int, ApplicationObject, AssignmentType.NotDo)"/>
        /// then the accessType is <see cref="AccessType.External"/>. In this situation the ICoreObject can be obtained from
        /// the IAssignmentManager. But only at this time, because after loading the project the fresh targets are lost.
        /// 2. If an instance is equaled with an existing instance, then the corresponding ICoreObject is not stored.
        /// Because the values of an IBlockAccess are: ScopeType, ProgRef and BlockRef. The ICoreObject is not stored.
        /// This can be fixed by extending the unique key of the IBlockAccess. (This would additionaly demand
        /// that the ICoreObject is instantiated at the time the IBlockAccess is created. This is not done at
        /// the moment.) </remarks>
        [ReaderMode_CallAllowed()]
        ICoreObject GetBlock();
    }
}
