namespace Siemens.Welrator.Lang.IPI.File.BL
{
    /// <summary>
    /// The ipi object, as its users call it: a type or an instance of the interface file.
    /// </summary>
    public interface IIpiObject
    {
        string Name { get; }

        int Number { get; }

        Siemens.Welrator.PlcLanguages.BlockInterface.Ipi.IIpiMemberView GetMemberView();
    }
}
