/*
 * Detects label changes for V15 storage by adding LabelId to the base ident change set whenever
 * the old and new label IDs differ. Both idents must implement ILabel or the casts throw.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    using DOLExternal.Ident;
    using DACPrivate.DataAbstraction;

    internal class LabelBlSynchronizer_V15 : IdentBlSynchronizer_V15
    {
        public static readonly LabelBlSynchronizer_V15 Instance = new LabelBlSynchronizer_V15();

        protected LabelBlSynchronizer_V15() {}

        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            IdentAttributes identAttributes = base.DetermineIdentChanges(newIdent, oldIdent);
            ILabel newLabel = (ILabel)newIdent;
            ILabel oldLabel = (ILabel)oldIdent;

            if (oldLabel.LabelId != newLabel.LabelId)
            {
                identAttributes.SetDirty(LabelAttributes.LabelId);
            }

            return identAttributes;
        }
    }
}
