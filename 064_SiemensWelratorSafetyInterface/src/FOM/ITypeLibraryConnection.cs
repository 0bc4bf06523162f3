namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Represents the connection of an object to a type library.
    /// </summary>
    public interface ITypeLibraryConnection
    {
        bool IsConnected { get; }

        bool IsInEditMode { get; }

        string LibraryVersion { get; }

        /// <summary>
        /// Has a setter, unlike the other connection state properties.
        /// </summary>
        bool IsTypeLibElementWithCoded { get; set; }

        string TypeName { get; }

        /// <summary>
        /// Discards the current connection state of the object.
        /// </summary>
        void Discard();

        IFObject InstanceFObject { get; }
    }
}
