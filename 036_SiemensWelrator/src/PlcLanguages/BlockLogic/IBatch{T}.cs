namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A batch of work on objects of type T (e.g. the instances a library type version updates).
    /// </summary>
    public interface IBatch<T>
    {
    }
}
