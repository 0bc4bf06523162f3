using Siemens.Welrator.Lang.Build.DOLExternal;

namespace Siemens.Welrator.Lang.Make.DOL
{
    internal interface IMakePrivate : IMakeInternal, IMake
    {
        /// <summary>
        /// Workaround for nested make calls within the same process which can not be done safely by a container-singleton
        /// </summary>
        /// <param name="makeContext">Make context of parent-make</param>
        void SetCurrentMakeContext(IMakeContext makeContext);

    }
}
