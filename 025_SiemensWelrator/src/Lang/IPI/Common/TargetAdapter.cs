namespace Siemens.Welrator.Lang.IPI.Common
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// The target adapter, as its users build and read it: the kind of PLC an IPI target root is,
    /// read from the target's information.
    /// </summary>
    public class TargetAdapter
    {
        private readonly ICoreObject m_TargetRoot;

        private TargetAdapter(ICoreObject targetRoot)
        {
            m_TargetRoot = targetRoot;
        }

        public bool IsPlusPlc => IecplUtilities.IsPlusPLC(m_TargetRoot);

        public bool IsClassicPlc => IecplUtilities.IsClassicPLC(m_TargetRoot);

        internal class Factory
        {
            public static TargetAdapter Create(ICoreObject targetRoot) => new TargetAdapter(targetRoot);
        }
    }
}
