namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Visitor over the stored list of global accesses and call trees.
    /// </summary>
    public interface IGlobalEvtaLinndCallTreeDispatcher<in TIn, out TOut>
    {
        TOut Visit(GlobalEvtaLinndCallTreeListStorage globalevtalinndcalltreeliststorage, TIn data);
    }
}
