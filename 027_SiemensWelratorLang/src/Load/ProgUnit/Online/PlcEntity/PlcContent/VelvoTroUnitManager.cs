namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The velvo tro unit manager, as its users build and read it: the units, system objects and system constants of
    /// the PLC content.
    /// </summary>
    public class VelvoTroUnitManager
    {
        public VelvoTroUnitContainer UnitContainer { get; set; }

        public VelvoTroSystemObjectContainer SystemObjectContainer { get; set; }

        public VelvoTroSystemConstantContainer SystemConstantContainer { get; set; }
    }
}
