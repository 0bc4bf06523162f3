/*
 * Groups getters for a wire, part, reference, label, wire connection and net, so code can reach
 * each kind of FLD element through one object.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.NetBased.ElementProvider
{
	interface IWithElement
	{
		IFLDWire           Wire        { get; }
		IFLDPart           Part        { get; }
		IFLDReference      Reference   { get; }
		IFLDLabel          Label       { get; }
		IFLDWireConnection Con         { get; }
		IFLDNet            Net         { get; }
	}
}
