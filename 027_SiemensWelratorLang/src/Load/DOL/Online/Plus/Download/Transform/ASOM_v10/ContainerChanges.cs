namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// Element of class Container Changes ES 
    /// </summary>
    internal class ContainerChanges : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.ContainerChanges
    {
        /// <summary>
        /// constructor
        /// </summary>
        public ContainerChanges()
        {
            // Container changes take ASObjectSimple as their parent.
            Parent = new ASObjectSimple();
        }
    }
}
