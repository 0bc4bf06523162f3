namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    public class TwoKeyDictionary<TKey1, TKey2, TValue>
    {
    }
}
