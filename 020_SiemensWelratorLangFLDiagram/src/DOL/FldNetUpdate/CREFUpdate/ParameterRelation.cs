/*
 * Records how one parameter of an old call relates to a parameter of the new call. It holds the
 * old and new parameter numbers, the new index, the connections and parameter infos on both sides,
 * and a set of flags for what must be done with the relation. The numbers start at -1 until a
 * caller assigns them. The five Kind* properties are boolean views onto single flags of Kind, read
 * and written through GetKind and SetKind, so changing one flag leaves the others as they were.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CREFUpdate
{
    internal class ParameterRelation
    {
        int m_OldParaNum = -1;

        int m_NewParaNum = -1;

        int m_NewParaIndex = -1;

        IFLDNetUpdatePartConnection m_OldConnection;

        IFLDNetUpdatePartConnection m_NewConnection;

        IBlockParameterInfo m_OldBlockParameterInfo;

        IBlockParameterInfo m_NewBlockParameterInfo;

        /// <summary>
        /// Kind is combined bitwise below, so it can hold several relation kinds at once, for
        /// example OpenConnection together with UpdateInformationFlowInWire.
        /// </summary>
        ParameterRelationKind m_Kind;

        public int OldParaNum
        {
            get
            {
                return m_OldParaNum;
            }
            set
            {
                m_OldParaNum = value;
            }
        }

        public int NewParaNum
        {
            get
            {
                return m_NewParaNum;
            }
            set
            {
                m_NewParaNum = value;
            }
        }

        public int NewParaIndex
        {
            get
            {
                return m_NewParaIndex;
            }
            set
            {
                m_NewParaIndex = value;
            }
        }

        public IFLDNetUpdatePartConnection OldConnection
        {
            get
            {
                return m_OldConnection;
            }
            set
            {
                m_OldConnection = value;
            }
        }

        public IFLDNetUpdatePartConnection NewConnection
        {
            get
            {
                return m_NewConnection;
            }
            set
            {
                m_NewConnection = value;
            }
        }

        public IBlockParameterInfo OldBlockParameterInfo
        {
            get
            {
                return m_OldBlockParameterInfo;
            }
            set
            {
                m_OldBlockParameterInfo = value;
            }
        }

        public IBlockParameterInfo NewBlockParameterInfo
        {
            get
            {
                return m_NewBlockParameterInfo;
            }
            set
            {
                m_NewBlockParameterInfo = value;
            }
        }

        public ParameterRelationKind Kind
        {
            get
            {
                return m_Kind;
            }
            set
            {
                m_Kind = value;
            }
        }

        /// <summary>
        /// Each Kind* property maps exactly one flag; assigning false clears only that flag and
        /// never resets Kind as a whole.
        /// </summary>
        public bool KindOpenConnection
        {
            get
            {
                return GetKind(ParameterRelationKind.OpenConnection);
            }
            set
            {
                SetKind(ParameterRelationKind.OpenConnection, value);
            }
        }

        public bool KindDeleteConnected
        {
            get
            {
                return GetKind(ParameterRelationKind.DeleteConnected);
            }
            set
            {
                SetKind(ParameterRelationKind.DeleteConnected, value);
            }
        }

        public bool KindRemoveSingleContact
        {
            get
            {
                return GetKind(ParameterRelationKind.RemoveSingleContact);
            }
            set
            {
                SetKind(ParameterRelationKind.RemoveSingleContact, value);
            }
        }

        public bool KindUpdateInformationFlowInWire
        {
            get
            {
                return GetKind(ParameterRelationKind.UpdateInformationFlowInWire);
            }
            set
            {
                SetKind(ParameterRelationKind.UpdateInformationFlowInWire, value);
            }
        }

        public bool KindUpdateConnection
        {
            get
            {
                return GetKind(ParameterRelationKind.UpdateConnection);
            }
            set
            {
                SetKind(ParameterRelationKind.UpdateConnection, value);
            }
        }

        /// <summary>
        /// True only if every bit of kind is set in Kind; other bits present in Kind don't affect
        /// the result.
        /// </summary>
        bool GetKind(ParameterRelationKind kind)
        {
            return (Kind & kind) == kind;
        }

        /// <summary>
        /// Setting ORs the bits in and clearing ANDs with their complement, so only the given flag
        /// changes. For example, with Kind = DeleteConnected | UpdateConnection,
        /// SetKind(UpdateConnection, false) leaves DeleteConnected.
        /// </summary>
        void SetKind(ParameterRelationKind kind, bool value)
        {
            if (value)
            {
                Kind |= kind;
            }
            else
            {
                Kind &= ~kind;
            }
        }
    }
}
