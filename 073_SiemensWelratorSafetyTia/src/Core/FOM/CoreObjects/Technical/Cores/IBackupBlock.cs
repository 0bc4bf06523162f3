namespace Siemens.Welrator.Safety.Tia.Core.FOM.CoreObjects.Technical.Cores
{
    public interface IBackupBlock
    {
    }
}
