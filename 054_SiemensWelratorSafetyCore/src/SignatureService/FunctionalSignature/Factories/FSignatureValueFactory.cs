/*
 * Creates signature values of one fixed storage type TSw from Int32, UInt32 or UInt64 inputs.
 * Every overload funnels into one converter, and the empty value is the shared
 * FSignatureValue<TSw>.Empty.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;

    internal class FSignatureValueFactory<TSw> : IFSignatureValueFactory where TSw : struct
    {
        public IFSignatureValue GetEmptySignatureValue()
        {
            return FSignatureValue<TSw>.Empty;
        }

        public IFSignatureValue CreateFSignatureValue(Int32 value)
        {
            return CreateFSignatureValueInternal(value);
        }

        public IFSignatureValue CreateFSignatureValue(UInt32 value)
        {
            return CreateFSignatureValueInternal(value);
        }

        public IFSignatureValue CreateFSignatureValue(UInt64 value)
        {
            return CreateFSignatureValueInternal(value);
        }

        /// <summary>
        /// Boxes the input and converts it to TSw with Convert.ChangeType before setting it through
        /// IFSignatureValue&lt;TSw&gt;; a value outside TSw's range throws OverflowException, for
        /// example Int32 -1 when TSw is UInt32.
        /// </summary>
        private IFSignatureValue CreateFSignatureValueInternal(object value)
        {
            var fsSigValue = new FSignatureValue<TSw>(default(TSw));
            ((IFSignatureValue<TSw>)fsSigValue).Value = (TSw)Convert.ChangeType(value, typeof(TSw));

            return fsSigValue;
        }
    }
}
