namespace Siemens.Welrator.Safety.Tia.Library.MasterCopy
{
    public interface IFUdtConverter
    {
        /// <summary>Sets the F-compliance of the UDT from the attribute an older version kept in its expando.</summary>
        void Convert(Siemens.Automation.ObjectFrame.ICoreObject udtCoreObject);
    }
}
