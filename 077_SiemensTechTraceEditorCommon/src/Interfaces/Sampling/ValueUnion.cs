namespace Siemens.TechTrace.Editor.Interfaces.Sampling
{
    public struct ValueUnion
    {
    }
}
