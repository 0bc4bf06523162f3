using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    /// <summary>
    /// Provider of permanent F_RUN parameter determination
    /// </summary>
    internal class PermSafetyProvider : ProviderBase
    {
        /// <summary>
        /// Failsafe program for development device
        /// </summary>
        public IFailsafeInternProgram Program
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor of PermSafetyProvider
        /// </summary>
        /// <param name="paramDescr">Failsafe block parameter description</param>
        /// <param name="program">Failsafe program</param>
        /// <param name="isComplem">Flag complement mask</param>
        public PermSafetyProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeProgram program, bool isComplem) : base(paramDescr, isComplem)
        {
            // The direct cast assumes every program passed in also implements
            // IFailsafeInternProgram. If it does not, the constructor throws InvalidCastException.
            Program = (IFailsafeInternProgram)program;
            IsComplem = isComplem;
        }

        /// <summary>
        /// Calculates the F_RUN permanent safety mode parameter based on the user defined parameter
        /// </summary>
        /// <returns>long</returns>
        public override long Calculate()
        {
            // Value is 1 for permanent safety mode and 0 otherwise. Without a program or global
            // DB, IsSet stays false.
            IsSet = false;
            Value = 0;
            if (Program != null && Program.GlobDB != null)
            {
                if (Program.GlobDB.PermanentSafetyMode)
                {
                    Value = 1;
                }
                IsSet = true;
            }
            // The return value is always 0, even when nothing was set, so callers must check
            // IsSet.
            return 0;
        }
    }
}
