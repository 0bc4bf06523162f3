

/*
 * Creates the access control adapter that serves one given property name.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.AccessControl
{
    internal interface IAccessControlConfigBLAdapterFactory
    {
        IAccessControlConfigBLAdapter Create( string propertyName );
    }
}
