/*
 * Wraps either a data block or a multiinstance compile member, depending on which constructor is
 * used. HasMultiInstance tells which kind is held. DataBlock and MultiInstance throw when asked
 * for the other kind, so callers must check HasMultiInstance first. GetDataMemberByName looks the
 * name up as a child of the multiinstance, or else in the data block's compile interface.
 */
namespace Siemens.Welrator.Safety.Interface.Common
{
	using CompileInterface;
	using FOM;
	using Idents;
	using System;

	/// <summary>
	/// Wrapper over FBD/DBs that have instances.
	/// </summary>
	internal class HasInstance : IHasInstance
	{
		private readonly ICompileInterfaceMember m_Multiinstance;
		private readonly IFDataBlock m_DataBlock;

		/// <summary>
		/// A null dataBlock is not rejected, so DataBlock then returns null.
		/// </summary>
		public HasInstance(IFDataBlock dataBlock)
		{
			m_DataBlock = dataBlock;
		}

		/// <summary>
		/// Non-multiinstance members are rejected, so a set m_Multiinstance always has
		/// multiinstance context.
		/// </summary>
		public HasInstance(ICompileInterfaceMember multiinstance)
		{
			if (!multiinstance.AreYouA(DataMemberContext.MultiInstance))
			{
				throw new InvalidOperationException("This is no multiinstance!");
			}

			m_Multiinstance = multiinstance;
		}

		public IFDataBlock DataBlock
		{
			get
			{
				if (this.HasMultiInstance)
				{
					throw new InvalidOperationException("This data member is a multiinstance! Ask HasMultiInstance before!");
				}
				return m_DataBlock;
			}
		}

		public bool HasMultiInstance
		{
			get
			{
				return m_Multiinstance != null;
			}
		}

		public ICompileInterfaceMember MultiInstance
		{
			get
			{
				if (!this.HasMultiInstance)
				{
					throw new InvalidOperationException("This data member is no multiinstance! Ask HasMultiInstance before!");
				}

				return m_Multiinstance;
			}
		}

		public ICompileInterfaceMember GetDataMemberByName(string name)
		{
			if (this.HasMultiInstance)
			{
				return this.MultiInstance.GetChildByName(name);
			}

			// With no multiinstance, the lookup goes through DataBlock and so uses the wrapped
			// data block's compile interface.
			return this.DataBlock.CompileInterface.GetCompileInterfaceMember(name);
		}
	}
}
