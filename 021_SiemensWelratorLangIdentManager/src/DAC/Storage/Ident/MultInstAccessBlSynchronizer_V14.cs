using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class MultInstAccessBlSynchronizer_V14 : InterfaceAccessBlSynchronizer_V14
    {
        public static readonly MultInstAccessBlSynchronizer_V14 Instance = new MultInstAccessBlSynchronizer_V14();

        protected MultInstAccessBlSynchronizer_V14() { }

        /// <summary>
        /// Adds the multi-instance fields to the dirty set found by the base comparison; both
        /// idents must be IMultInstAccess or the casts throw.
        /// </summary>
        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            // Attributes flagged by the base class stay set; this method only adds flags.
            IdentAttributes attribs = base.DetermineIdentChanges(newIdent, oldIdent);
            IMultInstAccess newMultInstAccess = (IMultInstAccess)newIdent;
            IMultInstAccess oldMultInstAccess = (IMultInstAccess)oldIdent;
            // Each field is compared on its own, so a change in one offset flags only that
            // attribute.
            if (oldMultInstAccess.MfbUDTRefId != newMultInstAccess.MfbUDTRefId)
            {
                attribs.SetDirty(MultiInstEvtaLinttributes.MfbUDTRefId);
            }
            if (oldMultInstAccess.ClassicAbsOffset != newMultInstAccess.ClassicAbsOffset)
            {
                attribs.SetDirty(MultiInstEvtaLinttributes.ClassicAbsOffset);
            }
            if (oldMultInstAccess.RetainAbsOffset != newMultInstAccess.RetainAbsOffset)
            {
                attribs.SetDirty(MultiInstEvtaLinttributes.RetainAbsOffset);
            }
            if (oldMultInstAccess.VolatileAbsOffset != newMultInstAccess.VolatileAbsOffset)
            {
                attribs.SetDirty(MultiInstEvtaLinttributes.VolatileAbsOffset);
            }
            if (oldMultInstAccess.ClassicBitSize != newMultInstAccess.ClassicBitSize)
            {
                attribs.SetDirty(MultiInstEvtaLinttributes.ClassicBitSize);
            }
            if (oldMultInstAccess.RetainBitSize != newMultInstAccess.RetainBitSize)
            {
                attribs.SetDirty(MultiInstEvtaLinttributes.RetainBitSize);
            }
            if (oldMultInstAccess.VolatileBitSize != newMultInstAccess.VolatileBitSize)
            {
                attribs.SetDirty(MultiInstEvtaLinttributes.VolatileBitSize);
            }
            return attribs;
        }
    }
}
