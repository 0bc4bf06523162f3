/*
 * Describes one access object: its name, its RefId indices and type, and for array accesses the
 * operand type, type data and member name.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
	public interface IAccessObjectWrapper
	{
		string Name { get; }
		
		int[] RefIdIndices { get; }
		
		ISplSwType Type { get; }
		
		ISplSwType ArrayOperandType { get; }
		
		ITypeData ArrayTypeData { get; }

		string ArrayMemberName { get; }
	}
}
