namespace Siemens.Welrator.Safety.Tia.LoadService
{
    public interface IDataRegenerator
    {
        /// <summary>
        /// Regenerates its part of the offline data after an upload; false where that failed.
        /// </summary>
        bool Regenerate();
    }
}
