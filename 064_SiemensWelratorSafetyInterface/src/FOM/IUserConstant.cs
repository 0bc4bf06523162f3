namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Represents a user constant of a tag table.
    /// </summary>
    public interface IUserConstant
    {
        /// <summary>
        /// Holds the default value as text, not as a typed value.
        /// </summary>
        string DefaultValue { get; }

        string Comment { get; }

        string Name { get; }
    }
}
