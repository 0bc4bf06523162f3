using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG
{
    /// <summary>
    /// factory for the IFLGNetSerializer implementation
    /// </summary>
    public interface IFLGNetSerializerDlc
    {
        /// <summary>
        /// factory method for new IFLGNetSerializers
        /// </summary>
        /// <param name="dependencyContainer"></param>
        /// <returns>new serializer</returns>
        IFLGNetSerializer GetNewFLGNetSerializer(NameObjectCollection dependencyContainer);
    }
}
