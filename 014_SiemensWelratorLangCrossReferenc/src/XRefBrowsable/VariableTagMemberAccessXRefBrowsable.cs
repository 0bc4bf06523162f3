/*
 * Represents, in cross-reference browsing, a member of a PLC tag that is reached through variable
 * indices, with the tag as root object. Besides the icon and type name, it answers the
 * "VariableTagMemberAccessParent" relation, which walks one level up the member id path. It also
 * answers the "Name" property, served by a VariableTagMemberNameAdapter built from the same path
 * and index information. Both are fixed at construction.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.Resources;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable.util;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.XRef;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.XRef.Utilities;
using Siemens.Automation.ObjectFrame.Extensions;


namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable
{
	class VariableTagMemberAccessXRefBrowsable : XRefBrowsableBase, IPropertyContainer
	{
		private readonly ArrayOfUInt m_IdPath;
		private readonly XRefIndexInformation m_IndexInformation;
		private ImageResource m_Icon;

		private ImageResource Icon
		{
			get
			{
				return m_Icon ?? (m_Icon = new ImageResource(typeof(Resources.Resources), "ICO_PE_Tag"));
			}
		}

		public VariableTagMemberAccessXRefBrowsable(ICoreObject rootObject, ArrayOfUInt idPath, XRefIndexInformation indexInformation)
			: base(rootObject)
		{
			m_IndexInformation = new XRefIndexInformation(indexInformation);
			m_IdPath = idPath;
		}

		public override ImageResource GetIcon()
		{
			// For a read-only tag, the read-only block overlay is merged into the tag icon through
			// the icon service; if that service cannot be loaded, no icon at all is returned
			// rather than the plain one.
			var isReadOnly = RootObject.GetAttributeSet<ICoreAttributes>().IsReadOnly;
			if (isReadOnly)
			{
				var servie = RootObject.GetWorkingContext().DlcManager.Load("Siemens.Automation.CommonServices.IconService") as IIconService;
				var watermarkIcon = new ImageResource(typeof(Icons), "ICO_PE_Overlay_BlockReadonly");

				if (servie == null)
				{
					return null;
				}
				return servie.Merge(watermarkIcon, Icon);
			}
			return Icon;
		}

		public override string TypeName
		{
			get
			{
				return "INTERNAL.Siemens.Welrator.Lang.CrossReference.XRefBrowsable.VariableTagMemberAccessXRefBrowsable";
			}
		}

		public ICoreObject Tag
		{
			get
			{
				return RootObject;
			}
		}

		public ArrayOfUInt IdPath
		{
			get
			{
				return m_IdPath;
			}
		}

		public XRefIndexInformation GetIndexInformation()
		{
			return m_IndexInformation;
		}

		public override object GetService(Type serviceType)
		{
			if (serviceType == typeof(ICommonObjectIdSupport))
			{
				// The explicit cast throws InvalidCastException if the loaded object does not
				// implement ICommonObjectIdSupport.
				return (ICommonObjectIdSupport)WorkingContext.DlcManager.Load("Welrator.Lang.CrossReference.VariableTagMemberAccessXRefCommonObjectIdSupport");
			}

			if (serviceType == typeof(IPropertyContainer))
			{
				return this;
			}

			return base.GetService(serviceType);
		}

		public override IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
		{
			// Exactly one relation name is accepted: null, empty or multiple names throw, and a
			// single unknown name yields null rather than an empty collection.
			if (relationNames == null || relationNames.Length == 0)
			{
				throw new IECPL_XRefException("Didn't expect parameter relationNames to be null or empty");
			}
			if (relationNames.Length > 1)
			{
				throw new IECPL_XRefException("Didn't expect parameter relationNames to have more than one relation name");
			}

			if (relationNames[0].Equals("VariableTagMemberAccessParent"))
			{
				// A one-level path has the tag itself as parent.
				if (m_IdPath.Count == 1)
				{
					var rootResult = new BrowsableCollection(default(BrowsableCollectionBehavior));
					rootResult.Add((IBrowsable)RootObject);
					return rootResult;
				}

				var newIdPath = m_IdPath;
				// GetParent can set an entry of the index array it receives to null; the array
				// here comes from a new XRefIndexInformation built from m_IndexInformation, not
				// from the stored instance.
				var indexInfo = new XRefIndexInformation(m_IndexInformation).GetIndices();
				XRefBrowsableUtil.GetParent(ref newIdPath, ref indexInfo);

				var parent = UnifiedMemberAccessXRefBrowsable.CreateXRefBrowsable(RootObject, newIdPath, new XRefIndexInformation(indexInfo), true);

				var result = new BrowsableCollection(default(BrowsableCollectionBehavior));
				result.Add(parent);
				return result;
			}

			return null;
		}

		public IPropertyAdapter this[string name]
		{
			get
			{
				// Only "Name" is served; every other name yields null, and Properties lists none.
				switch (name)
				{
					case "Name":
						return new VariableTagMemberNameAdapter(RootObject, m_IdPath, m_IndexInformation);
					default:
						return null;
				}
			}
		}

		public IList<string> Properties
		{
			get { return null; }
		}

		public event EventHandler ObjectChanged
		{
			// Subscriptions are ignored, so no change is ever reported.
			add { }
			remove { }
		}
	}
}
