/*
 * Wraps a software type from the SPL type system and exposes its type class, id, name and bit size
 * in IImType form. Every derived property reads through the ISplSwType view, while the ISplType
 * view is kept only to report whether one exists. The bit size is computed from the type class on
 * first read and cached, unless a caller assigns it first.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
						
namespace	Siemens.Welrator.Lang.IdentManager				.DOL				.TypeSystem
{
	internal						class		ImType									: IImType
	{
		/// <summary>
		/// The cast throws InvalidCastException if splType does not also implement ISplSwType, so
		/// both fields refer to the same object.
		/// </summary>
		internal						ImType										(ISplType splType)
		{
			this.m_CompatibilitySplType					= (ISplSwType)splType;
			this.m_SplType								= splType;
			this.m_BitSize								= -1;
		}

		/// <summary>
		/// The as-cast yields null when splSwType is not an ISplType, which makes
		/// RepresentsAnSplType false.
		/// </summary>
		internal						ImType										(ISplSwType splSwType)
		{
			this.m_CompatibilitySplType					= splSwType;
			this.m_SplType								= splSwType as ISplType;
			this.m_BitSize								= -1;
		}

		private						readonly		ISplType								 
																						m_SplType;
		
		private						readonly		ISplSwType						 
																						m_CompatibilitySplType;

		/// <summary>
		/// -1 marks the size as not yet computed; assigning -1 through the setter makes the next
		/// read recompute it.
		/// </summary>
		private						int												m_BitSize;

		public						ISplSwType										SplSwType														=> m_CompatibilitySplType;
		public						ISplType										SplType															=> m_SplType;

		public						int												BitSize
		{
			get
			{
				if				(m_BitSize																== -1)
					m_BitSize											= (int)SplSwType
																								.TypeClass
																								.TypeToBitsize();
				return					m_BitSize;
			}
			set
			{
				m_BitSize												= value;
			}
		}

		public						bool											IsBoolType														=> SplSwType
																																			.TypeClass == TypeClass.Bool;
	
		public						bool											IsUndefType													=> SplSwType
																																			.TypeClass == TypeClass.Undef;

		public						bool											IsReferenceType												=> SplSwType
																																			.TypeClass == TypeClass.Any;

		public						bool											IsValidType													=> SplSwType
																																			.TypeClass != TypeClass.Undef
																					&& SplSwType.TypeClass != TypeClass.Void;

		public						TypeClass										TypeClass														=> SplSwType
																																			.TypeClass;

		public						uint											Rid																=> SplSwType
																																			.Rid;

		public						string											Name															=> SplSwType
																																			.Name;

		public						bool											RepresentsAnSplType									=> SplType != null;
		public						DOLExternal	.Ident.OperandWidth			Width															=> ((uint)BitSize)
																																			.BitsizeToWidth();
	}
}
