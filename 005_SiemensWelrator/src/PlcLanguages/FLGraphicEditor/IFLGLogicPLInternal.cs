namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
    /// <summary>
    /// Decides whether a string names a known type before it is used.
    /// </summary>
    public interface IFLGLogicPLInternal
    {
        /// <summary>
        /// Method to test if a type name is known
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        bool IsKnownTypeName(string typeName);
    }
}
