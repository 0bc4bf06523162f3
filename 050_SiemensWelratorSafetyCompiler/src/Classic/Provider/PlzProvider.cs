using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.FOM;
using FailsafeLibBlkParamType = global::Siemens.Welrator.Safety.Interface.FailsafeLibBlkParamType;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    /// <summary>
    /// Provider of PLZ reference parameter determination
    /// </summary>
    internal class PlzProvider : ProviderBase
    {
        #region [---Managed properties---]

        /// <summary>
        /// Failsafe runtime group to which the failsafe block belongs
        /// </summary>
        public IFailsafeRuntimegroup Rtg
        {
            get;
            set;
        }

        #endregion

        #region [---Public methods---]

        /// <summary>
        /// Constructor of PlzProvider
        /// </summary>
        /// <param name="paramDescr">Failsafe block parameter description</param>
        /// <param name="rtg">Failsafe runtime gruop to which the failsafe block belongs</param>
        /// <param name="isComplem">Complemented flag</param>
        public PlzProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeRuntimegroup rtg, bool isComplem) : base(paramDescr, isComplem)
        {
            Rtg = rtg;
        }

        /// <summary>
        /// Calculates the PLZ reference based on the user defined parameter at failsafe block and the failsafe block itself
        /// </summary>
        /// <returns>the return value zero indicates success, for example, the PROVIDE already has an such an attempt by IsIgnore </returns>
        public override long Calculate()
        {
            long status = 0;

            Value = 0;
            IsSet = false;

            if (Rtg != null)
            {
                // Each PLZ parameter type maps to exactly one reference value of the runtime
                // group. Any other type returns -1 with IsSet false.
                switch (ParamDescr.ParamType)
                {
                    case FailsafeLibBlkParamType.PLZ_A1:
                        Value = Rtg.GetReferencePLZ1();
                        IsSet = true;
                        break;
                    case FailsafeLibBlkParamType.PLZ_FB1_CONTROL:
                        Value = Rtg.GetReferencePLZ2();
                        IsSet = true;
                        break;
                    case FailsafeLibBlkParamType.PLZ_FB1_FEEDBACK:
                        Value = Rtg.GetReferencePLZ3();
                        IsSet = true;
                        break;
                    default:
                        status = -1;
                        break;
                }
            }
            else
            {
                // No error is logged here; the -1 status is the only signal.
                status = -1;  // Runtime group not found
            }

            return status;
        }

        #endregion
    }
}
