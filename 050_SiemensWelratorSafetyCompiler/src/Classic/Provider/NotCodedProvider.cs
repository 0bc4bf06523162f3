/*
 * Always marks the parameter as ignored and unset with value 0, whatever the description says, and
 * returns 0.
 */
using Siemens.Welrator.Safety.Compiler.Classic.Provider;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    internal class NotCodedProvider : ProviderBase
    {
        public NotCodedProvider(IFailsafeLibBlkParamDescr paramDescr, bool isComplem)
          : base(paramDescr, isComplem)
        {
        }

        public override long Calculate()
        {
            IsIgnore = true;
            Value = 0;
            IsSet = false;
            return 0;
        }
    }
}
