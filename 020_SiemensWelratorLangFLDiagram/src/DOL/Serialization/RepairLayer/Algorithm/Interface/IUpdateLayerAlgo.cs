/*
 * Base view for layer repair: an element whose layer may be unset.
 */
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Algorithm.Interface
{
    interface IUpdateLayerAlgo
	{
		ElementLayer? Layer {get;set;}
	}
}
