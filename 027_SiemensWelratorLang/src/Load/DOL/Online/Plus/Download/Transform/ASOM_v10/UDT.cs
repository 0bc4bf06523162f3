/*
 * Derives the v10 UDT from the ASOM_v09 UDT and sets its Parent to a new DataType.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    internal class UDT : ASOM_v09.UDT
    {
        public UDT()
        {
            this.Parent = new DataType();
        }
    }
}
