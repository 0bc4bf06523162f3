/*
 * Base for providers that copy one module data attribute into the parameter value. Calculate reads
 * the subclass's Attribute and marks it set only when BgObj exists; otherwise it calls
 * HandleMissingModuleInfo, which subclasses may override to flag the parameter as ignored. It
 * returns 0 either way and never resets Value or IsSet first.
 */
using Siemens.Welrator.Safety.Compiler.Classic.Provider;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    internal abstract class ModuleAttributeProviderBase : ProviderBase
    {
        public IFailsafeModuledataInfo BgObj { get; set; }

        protected ModuleAttributeProviderBase(IFailsafeLibBlkParamDescr paramDescr,
          IFailsafeModuledataInfo bgObj, bool isComplem)
          : base(paramDescr, isComplem)
        {
            BgObj = bgObj;
        }

        public override long Calculate()
        {
            if (BgObj != null)
            {
                Value = Attribute;
                IsSet = true;
            }
            else
            {
                HandleMissingModuleInfo();
            }
            return 0;
        }

        protected abstract uint Attribute { get; }
        protected virtual void HandleMissingModuleInfo()
        {
        }
        /// <summary>
        /// Only a cast: a negative offset such as -1 becomes 4294967295.
        /// </summary>
        protected uint BuildPointer(int offset)
        {
            return (uint)offset;
        }
    }
}
