/*
 * Creates signature values stored as TSw. The empty value is the shared static Empty instance. Int
 * and uint inputs are boxed, converted to TSw with Convert.ChangeType and set on a fresh value. If
 * TSw is unsigned, a negative int such as -1 makes ChangeType throw OverflowException.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories
{
    /// <summary>
    /// This generic factory can create instances with 32bit or 64bit bit width.
    /// </summary>
    /// <typeparam name="TSw">Bit width of underlying type</typeparam>
    internal class FSignatureValueFactory<TSw>:IFSignatureValueFactory where TSw : struct
    {
        public IFSignatureValue GetEmptySignatureValue()
        {
            return FSignatureValue<TSw>.Empty;
        }

        public IFSignatureValue CreateFSignatureValue(int value)
        {
            return CreateFSignatureValueInternal(value);
        }

        public IFSignatureValue CreateFSignatureValue(uint value)
        {
            return CreateFSignatureValueInternal(value);
        }

        private IFSignatureValue CreateFSignatureValueInternal(object value)
        {
            // The value starts as default(TSw) and is then set through the generic interface,
            // because the non-generic IFSignatureValue offers no typed setter.
            FSignatureValue<TSw> r = new FSignatureValue<TSw>(new TSw());
            ((IFSignatureValue<TSw>)r).SetValue((TSw)System.Convert.ChangeType(value, typeof(TSw)));
            return r;
        }
    }
}
