namespace Siemens.Welrator.Safety.Interface.Overview.Network
{
    /// <summary>
    /// Marks a member by the risk of its misuse.
    /// </summary>
    public class MisusePotentialAttribute : System.Attribute
    {
        public MisusePotentialAttribute(Risk risk)
        {
            Risk = risk;
        }

        public Risk Risk { get; }
    }
}
