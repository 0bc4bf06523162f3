namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    // A tracer constant is a value of the coded tree: TracerValue implements IValue's members, and the tracer protector
    // sets it as a parameter's value (internal, as IValue is).
    internal interface ITracerValue : Siemens.Welrator.Safety.Interface.Trees.Coded.IValue
    {
    }
}
