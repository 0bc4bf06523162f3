/*
 * Describes an external pin by name, cardinality, ISplSwType type and operation string.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
	public interface IExternalPinInstance
	{
		string Name { get; }

		int Cardinality { get; }

		ISplSwType Type { get; }

		string Operation { get; }
	}

} // namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
