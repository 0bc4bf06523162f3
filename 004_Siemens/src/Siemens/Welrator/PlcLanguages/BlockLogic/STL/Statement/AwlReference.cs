/*
 * Holds one reference to an operand for an STL statement: an operand ident with a numeric unique
 * id, plus a cross-reference location, a keep-alive flag, debug request flags and the debug
 * responses collected for it. Every member is a plain backing-field property with no validation,
 * so any value, including a null operand, is stored as given. The debug response collection is
 * created once per instance and exposed only through a getter, so every caller adds to and clears
 * the same list.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement
{
	public class AwlReference : IReference
	{
		#region Constructors

		public AwlReference()
		{
		}

		/// <summary>
		/// The uid is taken as given, for example from a call info's uid provider; uniqueness is
		/// not checked here.
		/// </summary>
		public AwlReference(int uid, IIdent operand)
		{
			UId      = uid;
			Operand  = operand;
		}

		#endregion

        #region fields

        private     IIdent                                      m_Operand;
        private     int                                         m_UId;
        /// <summary>
        /// Null means no temporary cross-reference location has been assigned.
        /// </summary>
        private     CrossRefLocation?                           m_TempXRefLocation;
        private     bool                                        m_KeepAlive;
        private     DebugRequestFlags                           m_DebugRequestFlags;
        /// <summary>
        /// Holds the debug responses returned by DebugResponse.
        /// </summary>
        private readonly ICollection<IDebugResponse>            m_DebugResponse = new List<IDebugResponse>();

        #endregion        

        #region IReference Members

		public IIdent Operand
		{
			get
			{
				return m_Operand;
			}
			set
			{
				m_Operand = value;
			}
		}

		public int UId
		{
			get
			{
				return m_UId;
			}
			set
			{
				m_UId = value;
			}
		}

		public CrossRefLocation? TempXRefLocation
		{
			get
			{
				return m_TempXRefLocation;
			}
			set
			{
				m_TempXRefLocation = value;
			}
		}

		public bool KeepAlive
		{
			get
			{
				return m_KeepAlive;
			}
			set
			{
				m_KeepAlive = value;
			}
		}

        public DebugRequestFlags DebugRequest
        {
            get
            {
                return m_DebugRequestFlags;
            }
            set
            {
                m_DebugRequestFlags = value;
            }
		}

        public ICollection<IDebugResponse> DebugResponse
        {
            get
            {
                return m_DebugResponse;
            }            
        } 
        #endregion

        #region IReferenceInternal

        public ICompilerIdent CompilerIdent
        {
            get;
            set;
        }
        #endregion
    }
}
