namespace Siemens.Welrator.Safety.Utilities.Test
{
    public class TestProjectType
    {
    }
}
