/*
 * Stores and reads a boolean expando attribute, named by XPersistenceCopyExpandoName, that marks
 * an ident container or a code block as copied across targets. Every public method first throws on
 * null and on objects that are not of the expected type, IdentContainerData or CodeBlockData. The
 * block getter reads the flag on the block itself, while the block setter writes it onto each
 * ident container linked to the block.
 */
using System;


using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;




namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
	public static class IdentManagerCrossTargetCopy
	{
		public static void SetCrossTargetCopyFlag_OnIdentContainer(ICoreObject identContainer, bool value)
		{
			if (identContainer == null)
			{
				throw new ArgumentNullException("identContainer");
			}
			if (!identContainer.GetObjectType().IsTypeOf(IdentContainerData.FullName))
			{
				throw new ArgumentException("expected IdentContainerData, but was: " + identContainer.GetObjectType().Name, "identContainer");
			}
			identContainer.SetExpandoAttribute(IdentManagerPLInternalConstants.XPersistenceCopyExpandoName, value);
		}

		/// <summary>
		/// Can be called as an extension method. A true flag maps to
		/// IdentContainerWasCopiedCrossingTargets and any other value maps to
		/// IdentContainerNeedNotBeAdapted.
		/// </summary>
		public static CrossTargetCopyState GetCrossTargetCopyFlag_OnIdentContainer(this ICoreObject identContainer)
		{
			if (identContainer == null)
			{
				throw new ArgumentNullException("identContainer");
			}
			if (!identContainer.GetObjectType().IsTypeOf(IdentContainerData.FullName))
			{
				throw new ArgumentException("expected IdentContainerData, but was: " + identContainer.GetObjectType().Name, "identContainer");
			}
			if (!identContainer.GetExpandoAttribute<bool>(IdentManagerPLInternalConstants.XPersistenceCopyExpandoName))
			{
				return CrossTargetCopyState.IdentContainerNeedNotBeAdapted;
			}
			return CrossTargetCopyState.IdentContainerWasCopiedCrossingTargets;
		}

		public static void ResetCopyFlag_OnIdentContainer(ICoreObject identContainer)
		{
			if (identContainer == null)
			{
				throw new ArgumentNullException("identContainer");
			}
			if (!identContainer.GetObjectType().IsTypeOf(IdentContainerData.FullName))
			{
				throw new ArgumentException("expected IdentContainerData, but was: " + identContainer.GetObjectType().Name, "identContainer");
			}
			// The attribute is set to null only when it currently reads true, so a container whose
			// flag reads false is left untouched.
			if (identContainer.GetExpandoAttribute<bool>(IdentManagerPLInternalConstants.XPersistenceCopyExpandoName))
			{
				identContainer.SetExpandoAttribute(IdentManagerPLInternalConstants.XPersistenceCopyExpandoName, null);
			}
		}

		public static bool GetCrossTargetCopyFlag_OnBlock_V13SP1(ICoreObject block)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			if (!block.GetObjectType().IsTypeOf(CodeBlockData.FullName))
			{
				throw new ArgumentException("expected CodeBlockData, but was: " + block.GetObjectType().Name, "block");
			}
			return block.GetExpandoAttribute<bool>(IdentManagerPLInternalConstants.XPersistenceCopyExpandoName);
		}

		public static void SetCrossTargetCopyFlag_OnBlock_V13SP1(ICoreObject block, bool value)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			if (!block.GetObjectType().IsTypeOf(CodeBlockData.FullName))
			{
				throw new ArgumentException("expected CodeBlockData, but was: " + block.GetObjectType().Name, "block");
			}
			// Follows CoreObject2IdentContainer from the block, and the using block disposes the
			// collection once every linked container has received the value. When no container is
			// linked, nothing is written.
			using (ICoreObjectCollection coreObjectCollection = block.GetLinkedObjects(IdentContainerData.CoreObject2IdentContainer, GetLinkedObjectsFlags.SetUncommittedModificationFlagOfLinksOnly))
			{
				foreach (object item in coreObjectCollection)
				{
					((ICoreObject)item).SetExpandoAttribute(IdentManagerPLInternalConstants.XPersistenceCopyExpandoName, value);
				}
			}
		}
	}
}
