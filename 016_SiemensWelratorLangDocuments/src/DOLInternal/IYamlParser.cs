namespace Siemens.Welrator.Lang.Documents.DOLInternal
{
    using Automation.Basics;

    /// <summary>
    /// Takes care of serialize and deserialize the object.
    /// </summary>
    [DlcServiceId("Siemens.Welrator.Lang.Documents.DOL.YamlParser")]
    public interface IYamlParser
    {
        /// <summary>
        /// Serialize the input object to yaml string.
        /// </summary>
        /// <typeparam name="T">Type of the input object.</typeparam>
        /// <param name="objectInstance">Input object.</param>
        /// <returns>Serialized Yaml string.</returns>
        string Serialize<T>(T objectInstance);

        /// <summary>
        /// De-Serialize the input yaml string to the specified object.
        /// </summary>
        /// <typeparam name="T">Object Type.</typeparam>
        /// <param name="input">Yaml string.</param>
        /// <returns>Object instance.</returns>
        T DeSerialize<T>(string input);
    }
}
