/*
 * Works out which attributes of a multi-instance access differ between an old and a new ident. The
 * base synchronizer first marks the inherited interface-access attributes. Then each of seven
 * multi-instance fields (the UDT reference id, three absolute offsets and three bit sizes) is
 * compared, and it is flagged dirty only when it differs. The IdentAttributes object returned by
 * the base is extended and returned, so the flags the base set are kept.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class MultInstAccessBlSynchronizer_V15: InterfaceAccessBlSynchronizer_V15
    {
        public static readonly MultInstAccessBlSynchronizer_V15 Instance = new MultInstAccessBlSynchronizer_V15();

        protected MultInstAccessBlSynchronizer_V15() { }

        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            IdentAttributes attribs = base.DetermineIdentChanges(newIdent, oldIdent);
            // Both casts throw InvalidCastException if either ident is not an IMultInstAccess, so
            // callers must pass two idents of this kind.
            IMultInstAccess newMultInstAccess = (IMultInstAccess)newIdent;
            IMultInstAccess oldMultInstAccess = (IMultInstAccess)oldIdent;
            // Example: an old RetainBitSize of 8 and a new one of 16 mark only RetainBitSize here.
            // An equal value neither sets nor clears its flag.
            if (oldMultInstAccess.MfbUDTRefId != newMultInstAccess.MfbUDTRefId)
            {
                attribs.SetDirty(MultiInstAttributes.MfbUDTRefId);
            }
            if (oldMultInstAccess.ClassicAbsOffset != newMultInstAccess.ClassicAbsOffset)
            {
                attribs.SetDirty(MultiInstAttributes.ClassicAbsOffset);
            }
            if (oldMultInstAccess.RetainAbsOffset != newMultInstAccess.RetainAbsOffset)
            {
                attribs.SetDirty(MultiInstAttributes.RetainAbsOffset);
            }
            if (oldMultInstAccess.VolatileAbsOffset != newMultInstAccess.VolatileAbsOffset)
            {
                attribs.SetDirty(MultiInstAttributes.VolatileAbsOffset);
            }
            if (oldMultInstAccess.ClassicBitSize != newMultInstAccess.ClassicBitSize)
            {
                attribs.SetDirty(MultiInstAttributes.ClassicBitSize);
            }
            if (oldMultInstAccess.RetainBitSize != newMultInstAccess.RetainBitSize)
            {
                attribs.SetDirty(MultiInstAttributes.RetainBitSize);
            }
            if (oldMultInstAccess.VolatileBitSize != newMultInstAccess.VolatileBitSize)
            {
                attribs.SetDirty(MultiInstAttributes.VolatileBitSize);
            }
            return attribs;
        }
    }
}
