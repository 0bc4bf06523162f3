/*
 * Works out which attributes of a named-value constant changed. The base constant synchronizer
 * first marks the inherited constant attributes. Then the named value type name and its type
 * reference id are each flagged dirty only when the old and new values differ, and the attributes
 * object from the base is returned with those additions.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class NamedValueConstantBlSynchronizer_V19 : ConstantBlSynchronizer_V15
    {
        public static readonly NamedValueConstantBlSynchronizer_V19 Instance = new NamedValueConstantBlSynchronizer_V19();

        protected NamedValueConstantBlSynchronizer_V19() { }

        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            IdentAttributes attribs = base.DetermineIdentChanges(newIdent, oldIdent);

            // Both casts throw InvalidCastException unless both idents are INamedValueIdent.
            INamedValueIdent newConstant = (INamedValueIdent)newIdent;
            INamedValueIdent oldConstant = (INamedValueIdent)oldIdent;

            // String != compares contents ordinally, so a type name that changes only in letter
            // case still counts as changed.
            if (newConstant.NamedValueTypeName != oldConstant.NamedValueTypeName)
            {
                attribs.SetDirty(NamedValueIdentAttributes.NamedValueTypeName);
            }
            if (newConstant.NamedValueTypeRefId != oldConstant.NamedValueTypeRefId)
            {
                attribs.SetDirty(NamedValueIdentAttributes.NamedValueTypeRefId);
            }

            return attribs;
        }
    }
}
