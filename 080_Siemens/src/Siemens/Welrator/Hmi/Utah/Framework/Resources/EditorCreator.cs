/*
 * Reads every "BarEditor" node of a description file and turns each into a control on one of the
 * bars of the given BarManager. The control type comes from the node's EditorType and is looked up
 * in ControlEditItem's namespace within this assembly. An item is not added if its bar already
 * holds an item with the same internal name. Each new item is disabled, then gets its properties
 * from the resource file via PropertySetter.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.Remoting;
using DevExpress.XtraBars;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;
using System.Xml;
using System.Resources;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.UIInterfaces;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// Factors needed to initialize controls on bars in main window (e.g. combo boxes, buttons) out of descriptionfiles 
	/// </summary>
	public class EditorCreator
	{
		/// <summary>
		/// The manager whose bars are searched by internal name. When it is null, GetBar finds no
		/// bar and AddControlToTheBar returns null.
		/// </summary>
		BarManager barManager;

		public EditorCreator(BarManager barManager)
		{
			this.barManager = barManager;
		}

		public void HandleBarEditors(string fileName, IXmlDataSupplier reader, System.Resources.ResourceManager resourceManager, PropertySetter propSetter)
		{
			XmlNodeList barEditorNodes = reader.GetNodesWithTagName(fileName, "BarEditor");
			if (barEditorNodes != null)
			{
				foreach (XmlNode node in barEditorNodes)
				{
					// get nesssesary members for every barEditor node in the description file
					string controlName = GetText(reader, node, "EditorType");
					string barInternalName = GetText(reader, node, "ParentInternalName");
					string itemInternalName = GetText(reader, node, "InternalName");
					string position = GetText(reader, node, "Position");
					string width = GetText(reader, node, "Width");
					// Convert.ToInt32 turns a missing BarId (null) into 0. Text that is not a
					// number throws FormatException.
					int barId = Convert.ToInt32(GetText(reader, node, "BarId"));
					
					// create and add a control to the main window bars if all data fine
					if ((controlName != null) && (barInternalName != null))
					{
						IToolBarResource bar = GetBar(barInternalName);
						// Skipping existing names means processing the same file twice adds no
						// duplicates.
						if (ControlExists(bar, itemInternalName) == false)
						{
							object control = CreateControl(controlName);
							if (control != null)
							{
								ControlEditItem item = AddControlToTheBar(control, bar, position, itemInternalName, width, resourceManager.BaseName, barId);
								// and set its properties as defined in rm.xml
								propSetter.SetPropertiesFromResxFile(itemInternalName, item, resourceManager) ;
							}
						}
					}
				}
			}
		}

		private object CreateControl(string controlName)
		{
			object control = null;
			if ((controlName != null) && (controlName != String.Empty))
			{
				// For EditorType "X" this loads type "<ControlEditItem's namespace>.X" from this
				// assembly and calls its public parameterless constructor. An unknown type name
				// makes Activator throw.
				ObjectHandle hndl = Activator.CreateInstance(GetType().Assembly.GetName().Name, CommonUIControlsNamespace + "." + controlName);
				if (hndl != null)
				{
					control = hndl.Unwrap();
				}
			}
			return control;
		}

		private bool ControlExists(IToolBarResource bar, string internalName)
		{
			bool result = false;

			if ((bar != null) && (((Bar)bar).ItemLinks != null))
			{
				// The loop does not stop at the first match. It only records whether any item's
				// resource ID equals the name.
				foreach (BarItemLink link in ((Bar)bar).ItemLinks)
				{
					if ((link.Item is IResource) && (((IResource)link.Item).ID == internalName))
					{
						result = true;
					}
				}
			}

			return result;
		}

		private string GetText(IXmlDataSupplier reader, XmlNode node, string name)
		{
			XmlNode foundNode = reader.ExtractNodeFromNode(node, name);
			if (foundNode != null)
			{
				return foundNode.InnerText;
			}
			return null;
		}

		private ControlEditItem AddControlToTheBar(object control, IToolBarResource bar, string position, string internalName, string widthAsString, string snapInTypeName, int barId)
		{
			if (bar != null)
			{
				int pos = -1;
				if (position != null)
				{
					// With no Position the value stays -1. Text outside the Int16 range throws
					// OverflowException.
					pos = Convert.ToInt16(position);
				}
				// The program's bars (BarX) take a control with the bar id it is kept under.
				IResource addedControl = (bar as BarX)?.AddControl(control, pos, internalName, snapInTypeName, barId);
				ControlEditItem temp = addedControl as ControlEditItem;
				if (temp != null)
				{
					// New bar editors start disabled.
					temp.Enabled = false;
				}
				return temp;
			}
			return null;
		}

		private IToolBarResource GetBar(string internalName)
		{
			if (barManager != null)
			{
				foreach(Bar bar in barManager.Bars)
				{
					// The first bar with a matching ID wins. A bar that does not implement
					// IResource makes this cast throw.
					if (((IResource)bar).ID == internalName)
					{
						return bar as IToolBarResource;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Computed once per type and used as the prefix for type names in CreateControl.
		/// </summary>
		static string CommonUIControlsNamespace = typeof(ControlEditItem).Namespace;
	}
}
