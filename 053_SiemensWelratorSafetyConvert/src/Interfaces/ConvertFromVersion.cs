namespace Siemens.Welrator.Safety.Convert.Interfaces
{
    /// <summary>
    /// The values rise with each release, so ordering checks such as &gt;= V15 rely on new members
    /// being appended in order.
    /// </summary>
    public enum ConvertFromVersion
    {
        Undefined = 0,
        V14SPx = 1,
        V15 = 2,
        V15_1 = 3,
        V16 = 4,
        V17 = 5,
        V18Spx = 6,
        V19 = 7,
        V20 = 8,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        V13SPx = 9,
        V173 = 10,
    }
}
