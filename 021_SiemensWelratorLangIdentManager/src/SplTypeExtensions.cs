/*
 * Tests whether a type is an ISplArrayType whose element type has the given type class; any
 * non-array type yields false.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
						
namespace	Siemens.Welrator.Lang.IdentManager				.DOL				.Utilities
{
	internal				static		class		SplTypeExtensions
	{
		public					static		bool		IsArrayOf									(this	ISplSwType		t,
																								 TypeClass		 tc)			=> 
																								 t			is		ISplArrayType	st	
																								 && st.ElementType.TypeClass	==		tc;
	}
}
