namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    /// <summary>
    /// A line of the instruction browser (the instructions task card's tree).
    /// </summary>
    internal interface IBrowserLine : Siemens.Automation.DomainServices.IDomainGridObject
    {
    }
}
