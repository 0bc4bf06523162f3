/*
 * GoToXRefPair holds the three inputs GoToRWItem's constructor needs: the referencing block, the
 * RefId of the ident to resolve, and the raw cross-reference location whose NetId and UId are
 * refined there; all are set once.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.GoToRWAccess
{
    /// <summary>
    /// Helper class to store a "non crossreffed" DOL
    /// </summary>
    internal class GoToXRefPair
    {
        internal CrossRefLocation IdentXRefLocation { get; private set; }

        internal ICoreObject Referencer { get; private set; }

        internal int RefId { get; private set; }

        public GoToXRefPair(CrossRefLocation xRefLocation, ICoreObject referencer, int refId)
        {
            this.IdentXRefLocation = xRefLocation;
            this.Referencer = referencer;
            this.RefId = refId;
        }
    }
}
