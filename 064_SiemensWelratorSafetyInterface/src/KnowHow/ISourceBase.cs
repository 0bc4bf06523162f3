namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// Represents base interface of the value supply source.
    /// </summary>
    /// <typeparam name="TAlgorithm">Concrete type of attribute object which is related to the value supply source.</typeparam>
    public interface ISourceBase<out TAlgorithm>
    {
        /// <summary>
        /// Member or parameter name where the value is supplied from.
        /// </summary>
        string MemberName { get; }

        /// <summary>
        /// Concrete attribute type. It can be IValueSupplyGroupAttribute, IValueSupplyParameterAttribute. IsArrayElementAtributte.
        /// </summary>
        TAlgorithm Algorithm { get; }
    }
}
