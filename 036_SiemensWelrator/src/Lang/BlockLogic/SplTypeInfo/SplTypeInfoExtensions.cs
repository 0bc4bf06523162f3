using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Domain;

namespace Siemens.Welrator.Lang.BlockLogic.SplTypeInfo
{
    public static class SplTypeInfoExtensions
    {
        /// <summary>
        /// Indicates whether the variable is defined with a named value type.
        /// Named value types is a derivation from an elementary data type (char, int, real, bool, ...)
        /// so IECPL is able to provide a translation based on this type.
        /// </summary>
        public static bool IsNamedValueType(this ISplTypeInfo splTypeInfo)
        {
            // Throws on null rather than returning false.
            if (splTypeInfo == null)
            {
                throw new System.ArgumentNullException("splTypeInfo");
            }
            return splTypeInfo.SymbolicTypeInfo != null;
        }

        /// <summary>
        /// Returns null when the ident carries no named value type, so no type info is created for
        /// plain elementary types.
        /// </summary>
        public static ISplTypeInfo TryGetSplTypeInfo(this IIdent ident)
        {
            var nvt = TryGetNamedValueType(ident);
            if (nvt == null)
            {
                return null;
            }
            // TypeClass is taken from the named value type's own underlying type.
            return SplTypeInfoFactory.Instance.Create(nvt.Type.Value.TypeClass, nvt);
        }

        public static ISplTypeInfo TryGetSplTypeInfo(this Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member)
        {
            // A null member or a member without a named value type returns null.
            var nvt = member?.TypeData.TryGetNamedValueType();
            if (nvt == null)
            {
                return null;
            }
            return SplTypeInfoFactory.Instance.Create(nvt.Type.Value.TypeClass, nvt);
        }

        /// <summary>
        /// Handles named-value idents directly and storage idents through their member; any other
        /// ident kind yields null.
        /// </summary>
        private static INamedValueType TryGetNamedValueType(IIdent ident)
        {
            var nvIdent = ident as INamedValueIdent;

            if (nvIdent != null)
            {
                return nvIdent.GetNamedValue().NamedValueType;
            }

            var simStorageIdent = ident as ISimaticStorage;
            if (simStorageIdent != null)
            {
                return simStorageIdent.GetMember()?.TypeData.TryGetNamedValueType();
            }

            return null;
        }
    }
}
