namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// Represents a driver instance of com cover for F-program communication.
    /// </summary>
    public interface ICommunicationCoverInstance : ICoverInstance
    {
        /// <summary>
        /// Holds the fcommunication element the driver instance is working for.
        /// </summary>
        IFCommunication FCommunication { get; }

        /// <summary>
        /// set to true at XP123 - update
        /// if exist a FCommunication
        /// set to false in other cases
        /// </summary>
        bool HasFCommunication { get; }

        /// <summary>
        /// Holds the desired driver of the schema.
        /// </summary>
        ICommunicationCoverSchema CommunicationCoverSchema { get; }

        /// <summary>
        /// True if there is an associated communication cover schema. Otherwise false.
        /// </summary>
        bool HasCommunicationCoverSchema { get; }

        /// <summary>
        /// True if user defined PassValues are set for this cover instance.
        /// </summary>
        bool HasUserDefinedPassValuesSet { get; }
    }
}
