namespace Siemens.Welrator.Safety.Interface.FOM
{
    public class FailsafeSupplementObjectBase<T>
    {
    }
}
