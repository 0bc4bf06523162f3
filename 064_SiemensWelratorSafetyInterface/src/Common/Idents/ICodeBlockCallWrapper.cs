/*
 * Extends IIdentWrapper for calls of a code block, giving the block class, the code block and a
 * HasCodeBlock check.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
	public interface ICodeBlockCallWrapper : IIdentWrapper
	{
		BlockClass BlockType { get; }
		
		IFCodeBlock CodeBlock { get; }
		
		bool HasCodeBlock { get; }
	}
}
