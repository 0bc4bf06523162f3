/*
 * Adapts an access object from the identifier manager to IAccessObjectWrapper, reading its name,
 * reference indices and types through its IBaseAccessObject view. Name depends on the object's
 * type class: for an array-typed object it reports the name of the member returned by GetMember,
 * otherwise the object's own name.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
    internal class AccessObjectWrapper : IAccessObjectWrapper
    {
        /// <summary>
        /// Every property casts this to IBaseAccessObject, so an object that does not implement
        /// that interface fails with InvalidCastException on the first property read, not at
        /// construction.
        /// </summary>
        private readonly IAccessObject m_AccessObject;

        public AccessObjectWrapper(IAccessObject accessObject)
        {
            if (accessObject is null)
            {
                throw new ArgumentNullException("accessObject");
            }

            m_AccessObject = accessObject;
        }

        public string Name
        {
            get
            {
                return !IsArray ? ((IBaseAccessObject)m_AccessObject).Name : ArrayMemberName;
            }
        }

        public int[] RefIdIndices
        {
            get
            {
                return ((IBaseAccessObject)m_AccessObject).RefIdIndices;
            }
        }

        public ISplSwType Type
        {
            get
            {
                return ((IBaseAccessObject)m_AccessObject).Type;
            }
        }

        public ISplSwType ArrayOperandType
        {
            get
            {
                return ((IBaseAccessObject)m_AccessObject).ArrayType;
            }
        }

        public ITypeData ArrayTypeData
        {
            get
            {
                // Reads the type data of the first-level member found through GetMember, not the
                // type of the access object itself.
                return ((IBaseAccessObject)m_AccessObject).GetMember().FirstLevelMember.TypeData;
            }
        }

        public string ArrayMemberName
        {
            get
            {
                return ((IBaseAccessObject)m_AccessObject).GetMember().Name;
            }
        }

        private bool IsArray
        {
            get
            {
                return ((IBaseAccessObject)m_AccessObject).Type.TypeClass == TypeClass.Array;
            }
        }
    }
}
