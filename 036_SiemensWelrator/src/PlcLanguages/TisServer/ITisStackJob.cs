namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// A stack job of the test and commissioning server: it reads the stacks of the PLC (interrupt, block, nesting and
    /// local data stack, priority classes, start information) for a priority class and element.
    /// </summary>
    public interface ITisStackJob : ITisJob
    {
        uint PriorityClassNumber { get; set; }

        uint ElementNumber { get; set; }

        ITisStackList GetUStackElementList();

        ITisStackList GetBStackElementList();

        ITisStackList GetCStackElementList();

        ITisStackList GetLStackElementList();

        ITisStackList GetPriorityClassList();

        ITisStackList GetStartInfoList();
    }
}
