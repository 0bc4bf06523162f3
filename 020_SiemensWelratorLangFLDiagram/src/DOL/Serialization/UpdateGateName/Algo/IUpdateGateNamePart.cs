/*
 * Declares a part whose gate name can be both read and replaced.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateGateName.Algo
{
    internal interface IUpdateGateNamePart
    {
        string GateName { get; set; }
    }
}
