using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Model.BlockResources.Interface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl
{
	/// <summary>
	///   An immutable structure, containing all necessary information of the selection.
	/// </summary>
	internal class SelectionInfo
		: ISelectionInfo, IEquatable<ISelectionInfo>
	{
		private readonly IIdent m_Ident;
		private readonly CrossRefLocation m_Location;
		private readonly IMemberContainer m_MemberContainer;
		private readonly IPropertyContainer m_PropertyContainer;
		/// <summary>
		/// Not readonly, but only the constructor assigns it, so instances stay immutable.
		/// </summary>
		private Int32 m_BaseOffset;


		/// <summary>
		/// An <c>Ident</c> of an operand.
		/// </summary>
		/// <value>
		/// The <c>Ident</c> of an operand.
		/// </value>
		public IIdent Ident
		{
			get { return m_Ident; }
		}

		/// <summary>
		///   UniqueIdentifier of the reference, the operand was accessed.
		/// </summary>
		public Int32 UId
		{
			get { return m_Location.UId; }
		}

		/// <summary>
		///   Network number of the reference, the operand was accessed.
		/// </summary>
		public Int32 NetId
		{
			get { return m_Location.NetId; }
		}

		/// <summary>
		///   Access kind of the reference, the operand was accessed.
		/// </summary>
		public CrossRefAccessKind AccessKind
		{
			get { return m_Location.AccessKind; }
		}

		/// <summary>
		///   The member, which is the container of the complex member.
		/// </summary>
		public IMemberContainer MemberContainer
		{
			get { return m_MemberContainer; }
		}

		/// <summary>
		///   The pseudo-bit-offset of the base member relative to the member container 
		/// </summary>
		public Int32 BaseOffset
		{
			get { return m_BaseOffset; }
		}

		/// <summary>
		///   The container of properties of the member.
		/// </summary>
		public IPropertyContainer PropertyContainer
		{
			get { return m_PropertyContainer; }
		}

		/// <summary>
		///   Initializes a new instance of the <see cref="SelectionInfo"/> class.
		/// </summary>
		/// <param name="ident">The ident.</param>
		/// <param name="location">The location of the access.</param>
		/// <param name="memberContainer">The member container.</param>
		/// <param name="propertyContainer">The property container.</param>
		/// <param name="baseOffset">The offset of the base member.</param>
		/// <exception cref="System.ArgumentNullException">
		///   ident or
		///   memberContainer
		/// </exception>
		protected internal SelectionInfo(IIdent ident, CrossRefLocation location, IMemberContainer memberContainer, IPropertyContainer propertyContainer, int baseOffset = 0)
		{
			if (ident == null)
			{
				throw new ArgumentNullException(nameof(ident));
			}

			if (memberContainer == null)
			{
				throw new ArgumentNullException(nameof(memberContainer));
			}

			m_Ident = ident;
			m_Location = location;
			m_MemberContainer = memberContainer;
			m_BaseOffset = baseOffset;
			m_PropertyContainer = propertyContainer;
		}

		/// <summary>
		///   Builds the specified ident.
		/// </summary>
		/// <param name="ident">The ident.</param>
		/// <param name="location">The location of the ref.</param>
		/// <returns></returns>
		public static SelectionInfo Build(IIdent ident, CrossRefLocation location)
		{
			// Order of these tests matters if an ident implements several interfaces; the first
			// matching kind wins. Any other ident yields null.
			if (ident is IStructuredTagAccess structuredTagAccess) {
				return CreateSelectionInfo(structuredTagAccess, location);
			}

			if (ident is ISimpleAccess simpleAccess) {
				return CreateSelectionInfo(simpleAccess, location);
			}

			if (ident is ISimaticStorage simaticStorage) {
				return CreateSelectionInfo(simaticStorage, location);
			}

			if (ident is IAufDBBlock aufDBBlock) {
				return CreateSelectionInfo(aufDBBlock, location);
			}

			return null;
		}

		#region System.IEquatable<SelectionInfo> Member
		/// <summary>
		/// Only location and ident reference are compared; member container, property container and
		/// base offset are ignored. Ident must be non-null on both sides.
		/// </summary>
		public bool Equals(ISelectionInfo other)
		{
			if (other == null) {
				return false;
			}

			if (NetId != other.NetId) {
				return false;
			}

			if (UId != other.UId) {
				return false;
			}

			if (AccessKind != other.AccessKind) {
				return false;
			}

			if (Ident.RefId != other.Ident.RefId) {
				return false;
			}

			return true;
		}
		#endregion System.IEquatable<SelectionInfo> Member

		private static SelectionInfo CreateSelectionInfo(IStructuredTagAccess ident, CrossRefLocation location)
		{
			var member = ident.GetMember();
			if (member != null) {
				return CreateSelectionInfo(ident, member, location);
			}
			return null;
		}

		private static SelectionInfo CreateSelectionInfo(ISimaticStorage ident, CrossRefLocation location)
		{
			var member = ident.GetMember();
			if (member != null) {
				return CreateSelectionInfo(ident, member, location);
			}

			return null;
		}

		private static SelectionInfo CreateSelectionInfo(IIdent ident, IMember member, CrossRefLocation location)
		{
			// Is -1 when the memory layout has no member; offsets from simple access and block
			// selections default to 0.
			int absoluteOffset = GetAbsoluteOffset(member);
			IPropertyContainer propertyContainer = BrowsableFactory.GetPropertyContainer(member);
			// A selection without a property container is not built at all, so callers see null.
			if (propertyContainer != null) {
				return new SelectionInfo(ident, location, member, propertyContainer, absoluteOffset);

			}
			return null;
		}

		private static Int32 GetAbsoluteOffset(IMember member)
		{
			if (member.MemoryLayout.Member == null) {
				return -1;
			}
			return member.MemoryLayout.Member.AbsoluteOffset;
		}

		private static SelectionInfo CreateSelectionInfo(ISimpleAccess simpleAccess, CrossRefLocation location)
		{
			ICoreObject coreObject = simpleAccess.TagRef;
			IBLTag tag = coreObject?.GetService<IBLTag>();
			// Any null along the chain from tag to block interface yields null rather than an
			// exception.
			var memberDataView = (tag?.DataType)?.CoreObject?.GetIECPLObject()?.BlockInterface.CreateDataView();
			if (memberDataView != null) {
				IPropertyContainer propertyContainer = BrowsableFactory.GetPropertyContainer(tag);
				if (propertyContainer != null) {
					return new SelectionInfo(simpleAccess, location, memberDataView, propertyContainer);
				}
			}

			return null;
		}

		private static SelectionInfo CreateSelectionInfo(IAufDBBlock aufDBBlock, CrossRefLocation location)
		{
			var iecplObject = aufDBBlock.GetBlockBL();
			var variableView = iecplObject?.BlockInterface.CreateDataView(ViewElements.Surface);
			if (variableView != null) {
				IPropertyContainer propertyContainer = BrowsableFactory.GetPropertyContainer(iecplObject.CoreObject);
				if (propertyContainer != null) {
					return new SelectionInfo(aufDBBlock, location, variableView, propertyContainer);
				}
			}

			return null;
		}
	}
}
