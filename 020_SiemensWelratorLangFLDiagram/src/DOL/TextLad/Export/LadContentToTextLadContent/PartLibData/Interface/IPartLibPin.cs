/*
 * Names a pin and is used to pass negated connections to IPartLibAccess.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface
{
    internal interface IPartLibPin
    {
        string Name { get; }
    }
}
