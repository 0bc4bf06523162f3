/*
 * Abstract base for first-level interface members: each subclass reports whether it matters to
 * type info and adds itself to a FirstLevelTypeInfo, sharing a by-value check on parameter access.
 */
using Siemens.Automation.OMSPlus.Managed;
using IMember = Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.Types.Interfaces;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp
{
    internal abstract class FirstLevelMember : TypeInfoMember
    {
        public abstract void AddToTypeInfo(FirstLevelTypeInfo typeInfo);

        protected abstract bool IsTypeInfoRelevant { get; }

        protected FirstLevelMember(IMember member, TargetInfo targetInfo)
            : base(member, targetInfo)
        { }

        /// <summary>
        /// True only for READ and READ_OPT access; every other ParameterAccess value counts as not
        /// passed by value.
        /// </summary>
        protected bool IsPassedByValue
        {
            get
            {
                ParameterAccess paramAccess = m_Line.ParameterAccess;

                return (paramAccess == ParameterAccess.READ) ||
                       (paramAccess == ParameterAccess.READ_OPT);
            }
        }
    }
}
