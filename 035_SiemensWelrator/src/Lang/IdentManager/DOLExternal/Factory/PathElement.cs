/*
 * Describes one step of an access path as an element name, optional array indices and dereference
 * flags.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory
{
	[PublicUse]
	public struct PathElement
	{
		private string m_Element;
		private int[] m_Indices;
		private DerefFlags m_DerefFlags;

		/// <summary>
		/// Create a path element
		/// </summary>
		public PathElement(string element, int[] indices = null, DerefFlags derefFlags = DerefFlags.None)
		{
			m_Element = element;
			// The array is kept by reference, so later changes the caller makes to it show up
			// here. It is null when no indices are given.
			m_Indices = indices;
			m_DerefFlags = derefFlags;
		}

		public string Element
		{			
			get
			{
				return m_Element;	
			}
			set
			{
				m_Element = value;
			}
		}
		public int[] Indices
		{
			get
			{
				return m_Indices;
			}
			set
			{
				m_Indices = value;
			}
		}

		/// <summary>
		/// Unlike Element and Indices, the flags have no setter and can only be set through the
		/// constructor.
		/// </summary>
		public DerefFlags DerefFlagsValue => m_DerefFlags;
	}
}
