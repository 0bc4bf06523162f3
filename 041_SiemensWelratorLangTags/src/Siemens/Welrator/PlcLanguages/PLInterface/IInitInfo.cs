namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// The initial value of a constant as the compiler takes it (see <c>IConstantValue.InitInfo</c>).
    /// The tag system names only the type; part 035 holds the whole interface, whose members need
    /// types that no part in the build holds.
    /// </summary>
    public interface IInitInfo
    {
    }
}
