using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Tia;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    /// <summary>
    /// Checks a module's parameter against the hardware configuration rather than supplying a
    /// value. Calculate asks the parameter's attribute description whether the value fits the
    /// module and the hardware info. On a mismatch it logs an error naming the parameter, and in
    /// every case it marks the parameter as ignored.
    /// </summary>
    class ValueCheckProvider : ProviderBase
    {
        public IFailsafeProgram Program { get; set; }
        public IHwcnInfo HwcnInfo { get; set; }
        public IFModule Module { get; set; }

        public ValueCheckProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeProgram program, IFModule module,
            IHwcnInfo hwcnInfo, 
            bool isComplem)
            : base(paramDescr, isComplem)
        {
            Program = program;
            Module = module;
            HwcnInfo = hwcnInfo;
        } // ValueCheckProvider

        public override long Calculate()
        {

            // The cast below throws InvalidCastException if the program does not also implement
            // IFailsafeInternProgram.
            if (!ParamDescr.AttribDescr.CheckValue(Module, HwcnInfo))
            {
                string nameParam = ParamDescr.ParamName;
                ((IFailsafeInternProgram)Program).LogErrorMessage(
                      "S7FCO_ERR_PROVIDE_PARAM_BG",
                      nameParam, null, null);

            }

            // IsIgnore is raised whether or not the check passed, and Value and IsSet are never
            // touched, so the check's only outcome is the logged error.
            IsIgnore = true;
            return 0;
        } // Calculate
    } // ValueCheckProvider
} // Siemens.Welrator.Safety.Compiler
