/*
 * Declares the contract for getting or creating a dynamic object's animations and event scripts,
 * and for building an editor host for one of them. It also refreshes dynamics, optionally forced,
 * and lists property nodes for events and animations.
 */
using Siemens.Welrator.Hmi.Utah.Dynamics;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
    /// <summary>
    /// Access to animations and event scripts of a dynamic object
    /// </summary>
    public interface IDynamicClass
    {
        IDynamicObject GetOrCreateAnimation(int animationIndex, string animationName);
        IDynamicObject GetOrCreateEventScript(object selectedObject, object[] selectedObjects, string text);
        TemplateUIEditorHost DynamicViewInstance(IDynamicObject dynamicObjectInterface);
        bool UpdateDynamics(bool bForceUpdate);
        PropertyNodeInfo[] GetEventNodes(object selectedObject, object[] selectedObjects);
        PropertyNodeInfo[] GetAnimationNodes();
    }
}
