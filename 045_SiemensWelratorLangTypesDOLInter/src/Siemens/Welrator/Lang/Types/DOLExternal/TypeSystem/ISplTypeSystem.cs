namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// The PLC languages' type system.
    /// </summary>
    public interface ISplTypeSystem
    {
        /// <summary>The factory of the type system's types.</summary>
        ISplTypeFactory GetTypeFactory();
    }
}
