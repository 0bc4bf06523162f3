// Stands in for the host framework's Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider class AcpRootObjectProviderFactory, as the PLC languages name it:
// makes a root object provider that gives the root object it was made with.
namespace Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider
{
    public class AcpRootObjectProviderFactory
    {
        public static IAcpRootObjectProvider Create(AcpRootObject acpRootObject) => new RootObjectProvider(acpRootObject);

        /// <summary>A provider of the root object of the id (e.g. a pattern over the code blocks' ids).</summary>
        public static IAcpRootObjectProvider Create(string acpRootId) => Create(new AcpRootObject(acpRootId));

        sealed class RootObjectProvider : IAcpRootObjectProvider
        {
            readonly AcpRootObject m_AcpRootObject;

            public RootObjectProvider(AcpRootObject acpRootObject) => m_AcpRootObject = acpRootObject;

            public bool TryGetAcpRootObject(out AcpRootObject acpRootObject)
            {
                acpRootObject = m_AcpRootObject;
                return acpRootObject != null;
            }
        }
    }
}
