/*
 * Derives from ASOM_v11.UDT and sets Parent to a new DataType.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class UDT : ASOM_v11.UDT
    {
        public UDT()
        {
            Parent = new DataType();
        }
    }
}
