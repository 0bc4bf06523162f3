namespace Siemens.Welrator.Lang.CrossReference.Services.ResultMatching
{
	using System;

	using Siemens.Automation.XRef.Data;
	using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
	using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

	/// <summary>
	/// The result matching support of the PLF cross reference system.
	/// </summary>
	internal class XRefResultMatching : IXRefResultMatching
	{
		private readonly IKhpMatching m_KhpMatching;

		/// <summary>
		/// Initializes a new instance of the <see cref="XRefResultMatching"/>
		/// class.
		/// </summary>
		/// <param name="khpMatching">The knowhow protection matching.</param>
		/// <exception cref="ArgumentNullException">khpMatching</exception>
		public XRefResultMatching(IKhpMatching khpMatching)
		{
			//mandatory dependency check
			if (khpMatching == null)
			{
				throw new ArgumentNullException("khpMatching");
			}

			m_KhpMatching = khpMatching;
		}

		/// <summary>
		/// Checks if reference can be added referring to Know How Protection
		/// Types.
		/// </summary>
		/// <param name="sourceObject">The source object.</param>
		/// <param name="referencedObject">The referenced object.</param>
		/// <param name="referenceInfo">Not used here.</param>
		/// <returns>True/False.</returns>
		/// <exception cref="ArgumentNullException">sourceObject</exception>
		bool IXRefResultMatching.IsRelationMatching(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject, ReferenceInfo referenceInfo)
		{
			//parameter check
			if (sourceObject == null)
			{
				throw new ArgumentNullException("sourceObject");
			}

			// The primary object is the block that holds the source; the protection check is made
			// on it.
			var coreBlock = sourceObject.GetPrimaryObject();

			//assert no update necessary 
			if (coreBlock == null)
			{
				// With no block there is nothing to check against, so the reference is not added.
				return false;
			}

			// Only references to interface members and labels are filtered by protection; all
			// other reference types are always accepted while a block exists. The referenced
			// object is not checked for null and must not be null.
			if (IsInterfaceMember(referencedObject) || this.IsLabel(referencedObject))
			{
				// Don't want to write to know-how-protected + locked block
				if (this.m_KhpMatching.IsBlockKnowHowProtectedAndLocked(coreBlock))
				{
					return false;
				}
			}

			// no filtering needed
			return true;
		}

		private static bool IsInterfaceMember(IXRefHierarchyObject referencedObject)
		{
			return referencedObject.GetXRefObjectType() == (XRefObjectType)SPLXRefObjectType.InterfaceMember;
		}

		private bool IsLabel(IXRefHierarchyObject referencedObject)
		{
			return referencedObject.GetXRefObjectType() == (XRefObjectType)SPLXRefObjectType.Label;
		}
	}
}
