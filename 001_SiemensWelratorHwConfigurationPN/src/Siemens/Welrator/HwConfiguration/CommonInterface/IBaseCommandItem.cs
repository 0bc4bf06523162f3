namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    using System.IO;

    /// <summary>One item of a common command: the work on one object.</summary>
    public interface IBaseCommandItem
    {
        /// <summary>Writes the item as macro text; <paramref name="index"/> numbers the item within its command.</summary>
        void CreateMacro(int index, StreamWriter streamWriter);
    }
}
