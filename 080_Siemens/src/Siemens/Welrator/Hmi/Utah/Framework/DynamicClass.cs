using System.Collections.Generic;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Dynamics;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The animations and event scripts of the property view's selection. A selected object that is
	/// itself a dynamic object gives them; each one found is kept under its name, so the tree lists it
	/// and a second selection of its node gets the same object. Its page is the dynamic object's own
	/// editor page where it has one.
	/// </summary>
	public class DynamicClass : IDynamicClass
	{
		private readonly PropertyClass propertyClass;
		private readonly Dictionary<string, IDynamicObject> animations = new Dictionary<string, IDynamicObject>();
		private readonly Dictionary<string, IDynamicObject> eventScripts = new Dictionary<string, IDynamicObject>();

		public DynamicClass(PropertyClass propertyClass)
		{
			this.propertyClass = propertyClass;
		}

		public IDynamicObject GetOrCreateAnimation(int animationIndex, string animationName)
		{
			string key = animationName ?? animationIndex.ToString();
			if (!this.animations.TryGetValue(key, out IDynamicObject dynamicObject))
			{
				dynamicObject = this.propertyClass.SelectedObject as IDynamicObject;
				if (dynamicObject != null)
				{
					this.animations[key] = dynamicObject;
				}
			}
			return dynamicObject;
		}

		public IDynamicObject GetOrCreateEventScript(object selectedObject, object[] selectedObjects, string text)
		{
			string key = text ?? string.Empty;
			if (!this.eventScripts.TryGetValue(key, out IDynamicObject dynamicObject))
			{
				dynamicObject = selectedObject as IDynamicObject;
				if (dynamicObject != null)
				{
					this.eventScripts[key] = dynamicObject;
				}
			}
			return dynamicObject;
		}

		public TemplateUIEditorHost DynamicViewInstance(IDynamicObject dynamicObjectInterface)
		{
			return dynamicObjectInterface as TemplateUIEditorHost;
		}

		/// <summary>Forgets the dynamics of the former selection; true where there were any.</summary>
		public bool UpdateDynamics(bool bForceUpdate)
		{
			bool changed = this.animations.Count != 0 || this.eventScripts.Count != 0;
			if (bForceUpdate || changed)
			{
				this.animations.Clear();
				this.eventScripts.Clear();
			}
			return changed;
		}

		public PropertyNodeInfo[] GetEventNodes(object selectedObject, object[] selectedObjects)
		{
			return this.Nodes(RootNodesEnum.Events, this.eventScripts);
		}

		public PropertyNodeInfo[] GetAnimationNodes()
		{
			return this.Nodes(RootNodesEnum.Animations, this.animations);
		}

		private PropertyNodeInfo[] Nodes(RootNodesEnum nodeType, Dictionary<string, IDynamicObject> table)
		{
			List<PropertyNodeInfo> nodes = new List<PropertyNodeInfo>();
			int index = 0;
			foreach (KeyValuePair<string, IDynamicObject> entry in table)
			{
				nodes.Add(new PropertyNodeInfo(nodeType, entry.Key, entry.Key) { AnimationIndex = index++, DynamicObject = entry.Value });
			}
			return nodes.ToArray();
		}
	}
}
