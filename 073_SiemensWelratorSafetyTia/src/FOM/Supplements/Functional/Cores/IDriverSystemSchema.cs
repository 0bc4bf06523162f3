namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    /// <summary>
    /// The key the F-I/O module driver schema builder registers under in the functional supplement package (each builder
    /// its own type; the library driver schema's is IDriverLibrarySchema).
    /// </summary>
    public interface IDriverSystemSchema
    {
    }
}
