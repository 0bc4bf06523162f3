namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Interface for Openness token which can be connected and has a node type.
    /// </summary>
    public interface IConnectableOpns
    {
        /// <summary>
        /// Terminal number of connected param.
        /// </summary>
        int Number
        {
            // Only getters are declared, so a connection cannot be changed through this interface.
            get;
        }

        /// <summary>
        /// Node type of param edge.
        /// </summary>
        ConnectionNodeType NodeType
        {
            get;
        }
    }
}
