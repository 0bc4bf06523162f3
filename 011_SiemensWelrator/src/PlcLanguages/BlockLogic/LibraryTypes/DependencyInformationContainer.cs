/*
 * Holds three string values that travel together: an identifying name, a dependency version GUID
 * and a customer type part name. They can be set all at once through the constructor or one at a
 * time through the read/write properties, and nothing is validated.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    public class DependencyInformationContainer : IDependencyInformationContainer
    {
        private string m_IdentName;

        private string m_DependencyVersionGuid;

        private string m_DependencyCustomerTypePartName;

        /// <summary>
        /// Leaves all three values null so that callers can fill them in later through the property
        /// setters.
        /// </summary>
        public DependencyInformationContainer() { }
        public DependencyInformationContainer(string identName, string dependencyVersionGuid, string dependencyCustomerTypePartName)
        {
            this.m_IdentName = identName;
            this.m_DependencyVersionGuid = dependencyVersionGuid;
            this.m_DependencyCustomerTypePartName = dependencyCustomerTypePartName;
        }

        public string IdentName
        {
            get
            {
                return this.m_IdentName;
            }
            set
            {
                this.m_IdentName = value;
            }
        }

        public string DependencyVersionGuid
        {
            get
            {
                return this.m_DependencyVersionGuid;
            }
            set
            {
                this.m_DependencyVersionGuid = value;
            }
        }

        public string DependencyCustomerTypePartName
        {
            get
            {
                return this.m_DependencyCustomerTypePartName;
            }
            set
            {
                this.m_DependencyCustomerTypePartName = value;
            }
        }
    }
}
