/*
 * Exposes a target type's stored attributes by reading each one through the core object adapter as
 * IIpiTargetType. Update copies values from a source IPI object onto it, writing an attribute only
 * when it differs. A changed comment stamp also refreshes the comments of the interface view.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IPI.File.BL;
using Siemens.Welrator.Lang.IPI.Target.Model;

namespace Siemens.Welrator.Lang.IPI.Target.BL
{
	internal sealed class IpiTargetTypeProxy : IpiTargetObjectProxy, IIpiTargetTypeProxy
	{
		#region Constructors

		public IpiTargetTypeProxy(ICoreObject coreObject, ICoreObjectAdapterFactory adapterFactory)
			: base(coreObject, adapterFactory)
		{
		}

		#endregion Constructors

		#region IIpiTargetTypeProxy

		public System.DateTime InterfaceModified
		{
			get { return CoreObjectAdapter.As<IIpiTargetType>().InterfaceModified; }
		}

		public System.Guid IpiTypeId
		{
			get { return CoreObjectAdapter.As<IIpiTargetType>().IpiTypeId; }
		}

		public System.DateTime Modified
		{
			get { return CoreObjectAdapter.As<IIpiTargetType>().Modified; }
		}

		public int Number
		{
			get { return CoreObjectAdapter.As<IIpiTargetType>().Number; }
		}

		public CoreArrayByte CommentModified
		{
			get { return CoreObjectAdapter.As<IIpiTargetType>().CommentModified; }
		}

		#endregion IIpiTargetTypeProxy

		#region IpiTargetObjectProxy

		internal override void Update(IIpiObject ipiObject)
		{
			if (Name != ipiObject.Name)
			{
				//assign name
				CoreObjectAdapter.As<ICoreAttributes>().Name = ipiObject.Name;
			}
			if (Number != ipiObject.Number)
			{
				CoreObjectAdapter.As<IIpiTargetType>().Number = ipiObject.Number;
			}
			// set dependend attributes only when object is a type!
			var ipiType = (IIpiTypeProxy)ipiObject;
			if (InterfaceModified != ipiType.InterfaceModified)
			{
				CoreObjectAdapter.As<IIpiTargetType>().InterfaceModified = ipiType.InterfaceModified;
			}
			// Object.Equals treats two null values as equal and accepts null on either side, so
			// comments are refreshed only when the stamp really changed.
			if (!System.Object.Equals(CommentModified, ipiType.CommentModified))
			{
				CoreObjectAdapter.As<IIpiTargetType>().CommentModified = ipiType.CommentModified;
				InterfaceView.UpdateComments(true);
			}
		}

		internal override IIpiObject GetCoPersistenceObject()
		{
			// The co-persistence type is found by this type's IpiTypeId.
			return m_CoreObject.GetCoPersistenceType(IpiTypeId);
		}

		internal override void UpdateBusinessLogic()
		{
			// Only an instance's member view follows the working context of its instance (see
			// IpiTargetInstanceProxy); a type's view has none to take over.
		}

		#endregion IpiTargetObjectProxy
	};
}
