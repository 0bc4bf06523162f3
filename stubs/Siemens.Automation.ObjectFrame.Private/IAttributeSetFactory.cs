// Stands in for the host framework's object frame: the factory of a generated attribute set, created by the framework from its meta model.
namespace Siemens.Automation.ObjectFrame.Private
{
    public interface IAttributeSetFactory
    {
        IAttributeSet CreateAttributeSet(ICoreObject obj);
    }
}
