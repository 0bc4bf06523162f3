/*
 * Extends the object frame's generic attribute set without adding members.
 */
namespace Siemens.Welrator.Safety.Model
{
    public interface IRuntimegroupInfoExpando : Siemens.Automation.ObjectFrame.IGenericAttributeSet
    {
    }
}
