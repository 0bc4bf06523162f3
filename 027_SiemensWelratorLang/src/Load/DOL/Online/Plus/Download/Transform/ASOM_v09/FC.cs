/*
 * Chains the v09 FC directly to FunctionalObject and skips the WithDB step that FB uses.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    internal class FC : ASOM_v08.FC
    {
        public FC()
        {
            this.Parent = new FunctionalObject();
        }
    }
}
