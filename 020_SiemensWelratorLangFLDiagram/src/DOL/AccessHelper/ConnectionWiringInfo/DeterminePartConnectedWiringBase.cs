/*
 * Adds the connection's wire to the shared base, read from the connection on each access; derived
 * helpers treat a null wire as an unwired connection.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.AccessHelper.ConnectionWiringInfo
{
    #region using
    using Siemens.Welrator.Lang.FLDiagram.DOL.AccessHelper.ConnectionPossiblities;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    #endregion using

    internal abstract class DeterminePartConnectedWiringBase : DeterminePartConnectionWiringBase
    {
        protected DeterminePartConnectedWiringBase(IFLDPartConnection partConnection)
            : base(partConnection)
        {
        }
        
        protected IFLDWire Wire
        {
            get { return PartConnection.Wire; }
        }
    }
}
