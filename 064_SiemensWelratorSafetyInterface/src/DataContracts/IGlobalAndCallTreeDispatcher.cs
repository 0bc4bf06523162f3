namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Visitor over the stored list of global accesses and call trees.
    /// </summary>
    public interface IGlobalAndCallTreeDispatcher<in TIn, out TOut>
    {
        TOut Visit(GlobalAndCallTreeListStorage globalevtalinndcalltreeliststorage, TIn data);
    }
}
