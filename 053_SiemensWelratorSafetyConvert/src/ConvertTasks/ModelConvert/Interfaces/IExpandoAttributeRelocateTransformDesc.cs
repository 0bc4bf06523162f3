namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces
{
    public interface IExpandoAttributeRelocateTransformDesc
    {
    }
}
