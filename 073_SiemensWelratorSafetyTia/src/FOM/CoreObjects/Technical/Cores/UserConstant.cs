/*
 * Adapts a global constant to IUserConstant. Every property reads through to the wrapped constant,
 * and the default value is its value's display string.
 */
extern alias Tags041;
using Tags041::Siemens.Welrator.Lang.Tags.DOLExternal;
using Tags041::Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class UserConstant : IUserConstant
    {
        private readonly IGlobalConstant m_GlobalConstant;

        /// <summary>
        /// Not null-checked; a null constant only fails when a property is read.
        /// </summary>
        public UserConstant(IGlobalConstant globalConstant)
        {
            m_GlobalConstant = globalConstant;
        }

        public string DefaultValue => m_GlobalConstant.Value.DisplayString;
        public string Comment => m_GlobalConstant.Comment;

        public string Name => m_GlobalConstant.Name;
    }
}
