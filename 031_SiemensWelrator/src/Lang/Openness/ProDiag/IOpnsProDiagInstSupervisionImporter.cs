namespace Siemens.Welrator.Lang.Openness.ProDiag
{
    /// <summary>
    /// The opns pro diag inst supervision importer, as its users call it.
    /// </summary>
    public interface IOpnsProDiagInstSupervisionImporter
    {
    }
}
