namespace Siemens.Welrator.Safety.Tia.Library.MasterCopy
{
    public interface IFUdtConverter
    {
        /// <summary>
        /// Converts a failsafe UDT of an older master copy in place.
        /// </summary>
        void Convert(Siemens.Automation.ObjectFrame.ICoreObject udtCoreObject);
    }
}
