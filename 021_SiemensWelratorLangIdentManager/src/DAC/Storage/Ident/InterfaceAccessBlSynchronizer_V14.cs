/*
 * Change detectors for interface-access idents in two storage versions. Each DetermineIdentChanges
 * takes the dirty set that the base synchronizer computes for the inherited fields. It then adds
 * ParaNum and RelOffset when their old and new values differ. The two classes differ only in their
 * base class.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    using DAC.Storage.UpdateHandling;
    using DOLExternal.Ident;
    using DACPrivate.DataAbstraction;
    using DOLExternal;

    internal class InterfaceAccessBlSynchronizer_V14 : WelratorStorageBlSynchronizer_V14
    {
        public static readonly InterfaceAccessBlSynchronizer_V14 Instance = new InterfaceAccessBlSynchronizer_V14();

        protected InterfaceAccessBlSynchronizer_V14() {}

        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            IdentAttributes identAttributes = base.DetermineIdentChanges(newIdent, oldIdent);

            // Both idents must implement IInterfaceAccess or the casts throw. Example: old ParaNum
            // 2, new ParaNum 3 and an equal RelOffset mark only ParaNum dirty, on top of the base
            // flags.
            IInterfaceAccess newAccess = (IInterfaceAccess)newIdent;
            IInterfaceAccess oldAccess = (IInterfaceAccess)oldIdent;

            if (oldAccess.ParaNum != newAccess.ParaNum)
            {
                identAttributes.SetDirty(InterfaceAttributes.ParaNum);
            }

            if (oldAccess.RelOffset != newAccess.RelOffset)
            {
                identAttributes.SetDirty(InterfaceAttributes.RelOffset);
            }

            return identAttributes;
        }
    }

    internal class InterfaceAccessBlSynchronizer_V15 : WelratorStorageBlSynchronizer_V15
    {
        public static readonly InterfaceAccessBlSynchronizer_V15 Instance = new InterfaceAccessBlSynchronizer_V15();

        protected InterfaceAccessBlSynchronizer_V15() {}

        /// <summary>
        /// Same comparison as the V14 synchronizer, applied to the change set from the V15 base.
        /// </summary>
        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            IdentAttributes identAttributes = base.DetermineIdentChanges(newIdent, oldIdent);

            IInterfaceAccess newAccess = (IInterfaceAccess)newIdent;
            IInterfaceAccess oldAccess = (IInterfaceAccess)oldIdent;

            if (oldAccess.ParaNum != newAccess.ParaNum)
            {
                identAttributes.SetDirty(InterfaceAttributes.ParaNum);
            }

            if (oldAccess.RelOffset != newAccess.RelOffset)
            {
                identAttributes.SetDirty(InterfaceAttributes.RelOffset);
            }

            return identAttributes;
        }
    }
}
