namespace Siemens.Welrator.HwConfiguration.Basics.SystemData
{
    /// <summary>A system data block (SDB) of a controller: its number (its type, e.g. 2003 for PROFINET IO) and its content.</summary>
    public interface ISystemDataBlock
    {
        int Number { get; }

        byte[] Binary { get; }
    }
}
