namespace Siemens.Welrator.RSE.Interfaces
{
    /// <summary>The registration of an event handler, handed back to unregister it.</summary>
    public interface ICookie
    {
    }
}
