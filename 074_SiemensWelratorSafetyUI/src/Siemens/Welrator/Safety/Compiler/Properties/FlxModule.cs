namespace Siemens.Welrator.Safety.Compiler.Properties
{
    public class FlxModule
    {
    }
}
