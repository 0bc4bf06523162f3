/*
 * Exposes a data block's core object through the IBrowsableTypeInfo interface. Most members fetch
 * the object's IBrowsable core service and forward the call to its browsable type. TypeName
 * instead reads the object's data block source data and builds a name from the object type and the
 * data block type.
 */
using DataBlockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.ObjectFrame.ObjectType;
using Siemens.Welrator.Lang.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	public class DataBlockBrowsableTypeInfo : IBrowsableTypeInfo
	{
		private ICoreObject m_CoreObject;

		public ICoreObject CoreObject
		{
			get { return this.m_CoreObject; }
			set { this.m_CoreObject = value; }
		}

		public DataBlockBrowsableTypeInfo(ICoreObject coreObject)
		{
			if (coreObject == null)
			{
				throw new ArgumentNullException("coreObject");
			}
			else
			{
				this.m_CoreObject = coreObject;
			}
		}

		public IBrowsableTypeInfo[] GetBaseTypes()
		{
			// The IBrowsable service is looked up on the current CoreObject in every call and
			// never cached, so assigning a new CoreObject changes what later calls return.
			var browsable = (IBrowsable)this.CoreObject.GetCoreService(typeof(IBrowsable));
			
			return browsable.GetBrowsableType().GetBaseTypes();
		}

		public Siemens.Automation.Basics.ImageResource GetIcon()
		{
			var browsable = (IBrowsable)this.CoreObject.GetCoreService(typeof(IBrowsable));
			return browsable.GetBrowsableType().GetIcon();
		}

		public Siemens.Automation.Basics.MultiLanguageString GetLocalizedAttributeName(string attributeName)
		{
			var browsable = (IBrowsable)this.CoreObject.GetCoreService(typeof(IBrowsable));
			return browsable.GetBrowsableType().GetLocalizedAttributeName(attributeName);
		}

		public Siemens.Automation.Basics.MultiLanguageString GetLocalizedTypeName(bool plural)
		{
			var browsable = (IBrowsable)this.CoreObject.GetCoreService(typeof(IBrowsable));
			return browsable.GetBrowsableType().GetLocalizedTypeName(plural);
		}

		public string GetNameOfNameAttribute()
		{
			var browsable = (IBrowsable)this.CoreObject.GetCoreService(typeof(IBrowsable));
			return browsable.GetBrowsableType().GetNameOfNameAttribute();
		}

		/// <summary>
		/// Type name of the data block: the object type name followed by the data block type,
		/// or followed by "InstanceDB" for all kinds of instance data blocks.
		/// </summary>
		public string TypeName
		{
			get
			{
				// If the object has no data block source data attribute set, the result is an
				// empty string rather than a type name.
				var dataBlockSrcData = (IGeneralDataBlockSourceData)CoreObject.GetAttributeSet(typeof(IGeneralDataBlockSourceData));
				if (dataBlockSrcData == null)
				{
					return String.Empty;
				}

				// The default name is the full object type name, a dot, then the data block type,
				// so a non-instance type T gives "FullName.T".
				string typeNameForPGOutput = CoreObject.GetObjectType().FullName + "." + dataBlockSrcData.Type;

				// The types are compared by their ToString names, so the match depends only on
				// member names. Any of these five instance kinds, for example IDBofFB, turns
				// "FullName.IDBofFB" into "FullName.InstanceDB".
				if (dataBlockSrcData.Type.ToString() == DataBlockType.IDBofFB.ToString() 
					||  dataBlockSrcData.Type.ToString() == DataBlockType.DBOfType.ToString() 
					||  dataBlockSrcData.Type.ToString() == DataBlockType.IDBofSFB.ToString() 
					||  dataBlockSrcData.Type.ToString() == DataBlockType.IDBofFBT.ToString() 
					||  dataBlockSrcData.Type.ToString() == DataBlockType.IDBofSDT.ToString())
				{
					typeNameForPGOutput = CoreObject.GetObjectType().FullName + ".InstanceDB";
				}

				return typeNameForPGOutput;
			}
		}
	}
}
