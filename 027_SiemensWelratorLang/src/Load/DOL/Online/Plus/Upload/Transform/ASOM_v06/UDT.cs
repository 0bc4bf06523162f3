/*
 * Reuses the ASOM_v05 UDT transformer and sets its Parent to a new DataType.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v06
{
    internal class UDT : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.UDT
    {
        public UDT()
        {
            this.Parent = new DataType();
        }
    }
}
