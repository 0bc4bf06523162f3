/*
 * Supplies the PLC version as a System.Version, so versions compare component by component.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    internal interface VelvoTroVersionProvider
    {
        System.Version GetPlcVersion();
    }
}
