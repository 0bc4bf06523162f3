namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// The PLC languages' type system.
    /// </summary>
    public interface ISplTypeSystem
    {
        /// <summary>The factory of the type system's types.</summary>
        ISplTypeFactory GetTypeFactory();

        /// <summary>The predefined types of the type system.</summary>
        ISplCommonTypes GetCommonTypes();

        /// <summary>The factory of the serializers that write the type system's types and read them back.</summary>
        ISplTypeSerializerFactory GetSerializerFactory();
    }
}
