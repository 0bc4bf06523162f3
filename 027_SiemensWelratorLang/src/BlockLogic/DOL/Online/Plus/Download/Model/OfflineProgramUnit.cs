
/*
 * Names one program unit of the offline model by passing its unit name to ProgramUnitDescription.
 */
namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model
{
    internal class OfflineProgramUnit : ProgramUnitDescription
    {
        public OfflineProgramUnit(string unitName) : base(unitName)
        {
        }
    }
}
