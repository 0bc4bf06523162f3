namespace Siemens.Welrator.PlcLanguages.TisServer
{
    using System.Collections;

    /// <summary>
    /// The stack list of a PLUS tis device: the block element, the interrupt element and the combined call stack.
    /// </summary>
    public interface ITisPlusStackList : ITisStackList
    {
        TisResult GetStackElement(out Block blockType, out int blockNumber, out int instruction);

        TisResult GetInterruptStackElement(out int obNumber, out int coreNumber);

        TisResult GetCombinedStackElement(out IList callStackList, out int obNumber, out int coreNumber);
    }
}
