using System;
using System.Collections;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Project
{
	/// <summary>
	/// A part that takes part in copying, pasting and dragging objects between projects: it tells
	/// which clipboard data it handles, lists the objects in it and pastes them.
	/// </summary>
	public interface IMergerPlugin
	{
		/// <summary>Whether the plug-in handles the data for the given target.</summary>
		bool CanHandle(IDataObject dataObject, IContext context, string target);

		/// <summary>Whether the data may be pasted at the target (object and property).</summary>
		bool CanPaste(IDataObject dataObject, IContext targetContext, HmiObjectHandle targetHandle, string propertyName, string operationContext);

		/// <summary>The objects of the given type that the data holds.</summary>
		IList GetRootObjects(IDataObject dataObject, IContext context, Type hmiType);

		/// <summary>What is known of the objects of the given type that the data holds.</summary>
		IList GetRootObjectInfos(IDataObject dataObject, IContext context, Type hmiType);

		/// <summary>Pastes the objects; returns the objects created.</summary>
		IList PasteObjects(IList rootObjects, IDataObject dataObject, IContext context);

		/// <summary>Places the pasted objects under the target.</summary>
		bool SetParent(IList rootObjects, HmiObjectHandle targetParentHandle, IContext context);

		/// <summary>Whether the data comes from another project than the target's.</summary>
		bool IsDifferentTargetProject(IDataObject dataObject);

		/// <summary>Forgets what the last operation left.</summary>
		void Reset();

		/// <summary>Adds the plug-in's own data to what is copied.</summary>
		void AddPluginData(IUtahFormatter formatter);
	}
}
