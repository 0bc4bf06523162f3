/*
 * Detects local-constant changes for V14 and V15 storage. Each DetermineIdentChanges starts from
 * the base constant change set. Only when the new ident is a LocalConstant does it compare the
 * IdPath arrays of the old and new idents, marking IdPath dirty when ArrayExtensions.AreEqual
 * reports them different. The two classes are the same apart from their base class.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    using DAC.Storage.UpdateHandling;

    using DOLExternal.Ident;
    using DOL.IdentBl.Interfaces;

    using Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

    using DACPrivate.DataAbstraction;

    using DOL.IdentBl;

    internal class LocalConstantBlSynchronizer_V14 : ConstantBlSynchronizer_V14
    {
        public static readonly LocalConstantBlSynchronizer_V14 Instance = new LocalConstantBlSynchronizer_V14();

        protected LocalConstantBlSynchronizer_V14() {}


        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            IdentAttributes baseClassAttributes = base.DetermineIdentChanges(newIdent, oldIdent);

            // Other constant kinds return the base flags unchanged. The type test looks only at
            // newIdent, so oldIdent must then also implement ILocalConstantPrivate or the cast
            // throws.
            if (!(newIdent is LocalConstant))
                return baseClassAttributes;

            if (IdPathHasChanged((ILocalConstantPrivate)newIdent, (ILocalConstantPrivate)oldIdent))
            {
                baseClassAttributes.SetDirty(LocalConstantAttributes.IdPath);
            }
            return baseClassAttributes;
        }

        /// <summary>
        /// Example: the paths {1, 4} and {1, 5} differ in their last element, so if AreEqual
        /// reports them unequal this returns true and IdPath is marked dirty.
        /// </summary>
        private static bool IdPathHasChanged(ILocalConstantPrivate newIdent, ILocalConstantPrivate oldIdent)
        {
            uint[] newIdPath = newIdent.IdPath;
            uint[] oldIdPath = oldIdent.IdPath;
            return !ArrayExtensions.AreEqual(newIdPath, oldIdPath);
        }
    }

    internal class LocalConstantBlSynchronizer_V15 : ConstantBlSynchronizer_V15
    {
        public static readonly LocalConstantBlSynchronizer_V15 Instance = new LocalConstantBlSynchronizer_V15();

        protected LocalConstantBlSynchronizer_V15() {}


        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            IdentAttributes baseClassAttributes = base.DetermineIdentChanges(newIdent, oldIdent);

            // Same guard as V14: idents that are not LocalConstant keep only the base flags.
            if (!(newIdent is LocalConstant))
                return baseClassAttributes;

            if (IdPathHasChanged((ILocalConstantPrivate)newIdent, (ILocalConstantPrivate)oldIdent))
            {
                baseClassAttributes.SetDirty(LocalConstantAttributes.IdPath);
            }
            return baseClassAttributes;
        }

        private static bool IdPathHasChanged(ILocalConstantPrivate newIdent, ILocalConstantPrivate oldIdent)
        {
            uint[] newIdPath = newIdent.IdPath;
            uint[] oldIdPath = oldIdent.IdPath;
            return !ArrayExtensions.AreEqual(newIdPath, oldIdPath);
        }
    }
}
