using System.Security;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.AttributeSecurity
{
    /// <summary>
    /// The password protection of single attributes of an object (the DLC "PlcLanguages.BlockLogic.AttributeSecurity"), as the block logic uses it for the write protection of blocks: define and change the password of a secured attribute, set the attribute under the password, and drop the protection of an attribute that changed.
    /// </summary>
    public interface IAttributeSecurity
    {
        bool DefinePassword(ICoreObject coreObject, SecuredAttributeDefinition definition, byte[] value, SecureString password);

        bool ChangePassword(ICoreObject coreObject, SecuredAttributeDefinition definition, byte[] value, SecureString currentPassword, SecureString newPassword);

        bool SetAttribute(ICoreObject coreObject, SecuredAttributeDefinition definition, bool value, SecureString password);

        void CheckAndUnregister(ICoreObject coreObject, string attributeName);
    }
}
