namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods
{
    /// <summary>Arguments of the method that updates the network node of a head module.</summary>
    public static class NodeUpdateSlave
    {
        /// <summary>What the update does; the default value is the plain update.</summary>
        public enum ActionType
        {
        }
    }
}
