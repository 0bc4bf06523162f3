using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Make.DOL.Support
{
	/// <summary>
	/// This class serves TIA to ensure consistency between structured
	/// tags (DBs and VAR_GLOBALs tagged with SYSTEM_TYPE UDT) and their
	/// types.
	///
	/// It is called from TIA's make process to assure that structured
	/// tags in case of having a TypeId, also have a VersionId (which
	/// points to a type within the PLC library, not the openness library
	/// or the project library).
	///
	/// In a second step, the consistency is checked: if that type was
	/// updated within the PLC type library, the updated type is
	/// synchronized with the connected structured tag.
	/// </summary>
	internal sealed class TagDataConsistency
	{
		/// <summary>
		/// Expando attribute keys stored on the tag; the same key strings must be used for reading
		/// and writing, or the stored version is never found again.
		/// </summary>
		const string s_VersionId =
			"Siemens.Welrator.Lang.SystemType.VersionId";

		const string s_TypeObjectId =
			"Siemens.Welrator.Lang.SystemType.TypeObjectId";

		public static void EnsureConsistency ( IMakeContext context )
		{
			if ( context is null )
			{
				throw new ArgumentNullException ( nameof ( context ) );
			}

			var controllerTarget = context.PLC.ControllerTarget;

			// Selects only tags whose data type is a block source type, so tags with no such type
			// never reach CheckStructuredTag.
			var tagsQuery =
				"OPTION TREFS USING Siemens.Automation.DomainModel "
				+ controllerTarget.SelectBlocks ( new[] { "EAMTZTagData" } )
				+ " , block->DataTypeRef type WHERE ISTYPEOF(type, " +
				"GeneralBlockSourceData, true)";

			var externalTags = controllerTarget.RunQuery ( tagsQuery );

			foreach ( var tag in externalTags )
			{
				CheckStructuredTag ( context.PLC, tag );
			}
		}

		static void CheckStructuredTag ( VELVOTROInfo plc,
			ICoreObject tag )
		{
			var tagCoreExpando = tag.GetExpandoAttributes ();

			var versionId = tagCoreExpando.GetAttribute ( s_VersionId );

			// no version information? get typeref via tree structure
			if ( versionId is null )
			{
				var typeRef =
					tag.GetLinkedObject ( EAMTZTagData.DataTypeRef );

				var typeCoreAttr =
					typeRef.GetAttributeSet <ICoreTypeObjectAttributes> ();

				// An empty VersionId means the type carries no library version, and the tag is
				// left untouched.
				if ( typeCoreAttr.VersionId == Guid.Empty )
				{
					// no version information available: nothing to do.
					return;
				}

				versionId = typeCoreAttr.VersionId;
				tagCoreExpando.SetAttribute ( s_TypeObjectId,
					typeCoreAttr.TypeObjectId );
				tagCoreExpando.SetAttribute ( s_VersionId, versionId );
			}

			// here, we have a version id -> test whether link is correct or not
			var tagTypeRef =
				tag.GetLinkedObject ( DataObjectData.DataTypeRef );

			var lookup = new LookupExactVersion (
				new PlcLibElementVersionId ((Guid)versionId ) );

			// This can relink the tag to the library type, which is why the link is read again
			// below.
			var lookupResult = plc.PlcLibrary.CopyToPlc ( lookup,
				(LookupContext)LookupOption.TIA_DbAttributes_Support );

			var plcLibType = lookupResult?.ConcretePart?.CoreObject;

			var typeRef2 =
				tag.GetLinkedObject ( DataObjectData.DataTypeRef );

			// if the link was correct, we're fine, as the correct type
			// (correct version) is connected: nothing to do
			if ( plcLibType == typeRef2 )
			{
				// The link is already right but changed during the lookup, so the stored ids are
				// refreshed from the lookup result.
				if ( tagTypeRef != typeRef2 )
				{
					SetTypeAndVersionGuid ( tagCoreExpando,
						(Guid)lookupResult.TypeGuid,
						(Guid)lookupResult.VersionGuid );
				}

				return;
			}

			// 'plcLibType' may be null if the connected data type (as link) is of
			// foreign origin. In this case, no connection is made.
			// In the udt tag case, we assume e.g. that the HMIs are
			// connected this way.
			// In this case, we don't delete the existing (foreign) type
			// and neither do we set version information
			var typeCoreAttr2 =
				typeRef2.GetAttributeSet <ICoreTypeObjectAttributes> ();

			// A type with no TypeObjectId and no library match is treated as external and kept as
			// it is, without version data.
			if ( typeCoreAttr2.TypeObjectId == Guid.Empty
			&& plcLibType is null )
			{
				// external types: no version information
				return;
			}

			// Read before the link changes so the stored type id is written back unchanged at the
			// end.
			var newGuid = tagCoreExpando.GetAttribute ( s_TypeObjectId );

			if ( plcLibType != null )
			{
				// The old link is removed before the old type is deleted and the new type is
				// linked, so the tag never holds two type links.
				if ( tag.HasLinks ( DataObjectData.DataTypeRef ) )
				{
					tag.RemoveLink ( DataObjectData.DataTypeRef,
						typeRef2 );
				}

				var typeDisplayName = lookupResult.DisplayName;

				// Only delete the old type if it's not an external
				// connection. This is (i.e. tref) the case if the
				// type connected is an external. Only delete and
				// recreate if the connection is internal, i.e. a
				// type from the openness type library or project
				// type library.
				if ( typeRef2.IsTRef
				|| typeCoreAttr2.TypeObjectId != Guid.Empty )
				{
					DeleteOldTypeAndUpdateNewType ( typeRef2,
						ref plcLibType, typeDisplayName );
				}

				// update new guid
				versionId = (Guid)lookupResult.VersionGuid;
			}
			else
			{
				if ( typeRef2.IsTRef )
				{
					// nothing to do, as the tagged element is not
					// from a type form, hence we assume the acces to
					// be there as intended by the system
					return;
				}

				// tagged element is from a type form in its
				// nature, but the connection seems to be lost:
				// this shouldn't happen, but if it does,
				// assure deletion of old connected element first,
				// as it can be a type and a data block, the latter
				// would still be connected to the tag element
				tag.RemoveLink ( DataObjectData.DataTypeRef, typeRef2 );
				// With plcLibType null this deletes the old type and creates a text reference of
				// the same name and object type, and plcLibType is set to it through ref.
				DeleteOldTypeAndUpdateNewType ( typeRef2,
					ref plcLibType, null );
			}

			// plcLibType is not null here: it is either the library type or the text reference
			// created above.
			tag.AddLink ( DataObjectData.DataTypeRef, plcLibType );
			SetTypeAndVersionGuid ( tagCoreExpando, newGuid, versionId );
		}

		private static void SetTypeAndVersionGuid (
			IGenericAttributeSet tagCoreExpando,
			object typeObjectId,
			object versionId )
		{
			tagCoreExpando.SetAttribute ( s_TypeObjectId, typeObjectId );
			tagCoreExpando.SetAttribute ( s_VersionId, versionId );
		}

		/// <summary>
		/// Puts newType in the place of oldType under the old name. If newType is null, one is
		/// created as a text reference in the old parent.
		/// </summary>
		private static void DeleteOldTypeAndUpdateNewType (
			ICoreObject oldType,
			ref ICoreObject newType,
			string displayName )
		{
			if ( oldType is null )
			{
				return;
			}

			var oldTypeName = oldType.GetName ();

			if ( newType is null )
			{
				// delete the existing type because it depends on
				// the plc library's version connected to the
				// requesting plc element

				var oldTypeObjectType = oldType.GetObjectType ();
				// Parent, name and object type are read before Delete, because the new text
				// reference is created from them.
				var oldTypeParent = oldType.GetParent ();
				oldType.Delete ();

				newType = oldTypeParent.Context.CreateTextualReference (
					oldTypeName, oldTypeParent, oldTypeObjectType );
			}
			else
			{
				// Checked before any renaming, because the SetName below changes what GetName
				// returns.
				var setTypeElementName = displayName == newType.GetName ();

				// Text references are neither deleted nor renamed here; per the message quoted
				// below, renaming one throws.
				if ( !oldType.IsDeleted && !oldType.IsTRef )
				{
					// TREF problem 49-10, otherwise
					// thrown exception: "Operation not allowed: Target object is an
					// text reference which cannot be renamed."
					oldType.Delete ();
				}

				// The new type takes the old name so references made by name still resolve; it
				// gets the library display name back only if it had that name before.
				newType.SetName ( oldTypeName );

				if ( setTypeElementName )
				{
					newType.SetName ( displayName );
				}
			}
		}
	}
}
