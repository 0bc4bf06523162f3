/*
 * The ASOM_v07 OB transformer reuses the ASOM_v06 behaviour with a FunctionalObjectWithDB parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class OB : ASOM_v06.OB
    {
        public OB()
        {
            Parent = new FunctionalObjectWithDB();
        }
    }
}
