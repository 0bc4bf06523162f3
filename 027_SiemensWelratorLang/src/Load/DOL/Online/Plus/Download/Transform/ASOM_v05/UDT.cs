/*
 * Reuses the ASOM_v04 UDT for ASOM_v05 and only sets Parent to a new DataType instance on
 * construction.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    class UDT : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.UDT
    {
        public UDT()
        {
            Parent = new DataType();
        }
    }
}
