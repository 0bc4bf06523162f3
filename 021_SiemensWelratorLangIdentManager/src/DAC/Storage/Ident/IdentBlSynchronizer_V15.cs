/*
 * Base synchronizer for idents, exposed as a shared singleton. It compares an old and a new ident
 * attribute by attribute and sets one dirty flag per differing shared attribute, and derived
 * synchronizers add their own flags. Its closure handling returns ResolveTRef without touching the
 * link service. Its external-link update is empty, so ident kinds without links can inherit both
 * unchanged.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    using System.Linq;
    using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using Siemens.Automation.ObjectFrame;

    internal class IdentBlSynchronizer_V15 : ISynchronizeIdents
    {
        /// <summary>
        /// Shared instance; the protected constructor means only derived classes can create further
        /// instances.
        /// </summary>
        public static readonly IdentBlSynchronizer_V15 Instance = new IdentBlSynchronizer_V15();

        protected IdentBlSynchronizer_V15()
        {
        }

        /// <summary>
        /// Each call builds a new IdentAttributes; with no differences, no flag is set.
        /// </summary>
        public virtual IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            IdentAttributes identDirty = new IdentAttributes();
            // Order-sensitive comparison with default element equality; a null Locations on either
            // side makes SequenceEqual throw ArgumentNullException.
            if (!oldIdent.Locations.SequenceEqual(newIdent.Locations))
            {
                identDirty.SetDirty(BaseIdentAttributes.Locations);
            }

            if (oldIdent.IdentState != newIdent.IdentState)
            {
                identDirty.SetDirty(BaseIdentAttributes.State);
            }

            if (oldIdent.Name != newIdent.Name)
            {
                identDirty.SetDirty(BaseIdentAttributes.ANSIName);
            }

            if (oldIdent.Scope != newIdent.Scope)
            {
                identDirty.SetDirty(BaseIdentAttributes.Scope);
            }

            if (oldIdent.RefId != newIdent.RefId)
            {
                identDirty.SetDirty(BaseIdentAttributes.RId);
            }

            if (oldIdent.FailSafe != newIdent.FailSafe)
            {
                identDirty.SetDirty(BaseIdentAttributes.FailSafe);
            }

            // Both idents must implement IIdentInternal to expose IdentDeps, otherwise the cast
            // throws.
            if (this.AreIdentDependenciesDifferent(((IIdentInternal)oldIdent).IdentDeps, ((IIdentInternal)newIdent).IdentDeps))
            {
                identDirty.SetDirty(BaseIdentAttributes.IdentDeps);
            }

            return identDirty;
        }

        public virtual TRefClosureResolution HandleTRefClosure(IIdent ident, IFixedIndexLinkCollectionService linkCollectionService)
        {
            // No link lookup is needed for plain idents, so the reference is simply marked for
            // resolution.
            return TRefClosureResolution.ResolveTRef;
        }

        public virtual void UpdateExternalLinkInIdent(IIdent ident, ICoreObject newLinkedObject, FixedIndex newIndex)
        {
        }

        /// <summary>
        /// Two nulls are equal and exactly one null differs; otherwise it compares lengths and then
        /// each element in order. Example: [3,4] against [3,5] differs at index 1; [3] against
        /// [3,4] differs by length.
        /// </summary>
        private bool AreIdentDependenciesDifferent(int[] oldDeps, int[] newDeps)
        {
            if (oldDeps == null && newDeps == null)
            {
                return false;
            }
            else if (oldDeps == null ^ newDeps == null)
            {
                // one value is null, the other is not
                return true;
            }

            // From here on both arrays are known to be non-null.
            if (oldDeps.Length != newDeps.Length)
            {
                return true;
            }

            for (int i = 0; i < oldDeps.Length; i++)
            {
                if (oldDeps[i] != newDeps[i])
                {
                    return true;
                }
            }

            return false;
        }
    }
}
