namespace Siemens.Welrator.Lang.CrossReference.Services.ResultMatching
{
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.Utilities;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

	/// <summary>
	/// Implementation of KhP matching checker.
	/// </summary>
	internal class KhpMatching : IKhpMatching
	{
		/// <summary>
		/// Singleton instance.
		/// </summary>
		private static IKhpMatching s_Instance;

		/// <summary>
		/// Gets the singleton instance.
		/// </summary>
		public static IKhpMatching Instance
		{
			get
			{
				// Created lazily on first access and then reused, so all callers share one
				// instance.
				return LazyValue.Get(ref s_Instance, () => new KhpMatching());
			}
		}

		/// <summary>
		/// A block counts as locked only when it is know-how protected and either no protection
		/// service can be found or the service reports it as not unlocked.
		/// </summary>
		bool IKhpMatching.IsBlockKnowHowProtectedAndLocked(ICoreObject coreBlock)
		{
			// Check if block is know how protected:
			if (!this.IsKnowHowProtected(coreBlock))
			{
				return false;
			}

			// (1) If KhP flag is set and no language service is available
			if (!(GetIecplObjectProtection(coreBlock) is IIecplObjectProtection iecplObjectProtection))
			{
				// Without a protection service there is no way to tell whether the block was
				// unlocked, so a protected block is treated as locked.
				return true;
			}

			// (2) If KhP lock flag is not unlocked
			return !iecplObjectProtection.IsUnlocked;
		}

		/// <summary>
		/// Try to get IecplObjectProtection language service.
		/// Returns null if no protection is available at all or no object protection is initialized.
		/// </summary>
		/// <param name="coreBlock">coreBlock to check.</param>
		/// <returns>Returns the IIecplObjectProtection or null in case no protection is activated.</returns>
		private static IIecplObjectProtection GetIecplObjectProtection(ICoreObject coreBlock)
		{
			// Returns null when the core object has no business-logic block, which the caller then
			// treats as locked.
			var block = ((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(coreBlock) as IBlock;
			if (block == null)
			{
				return null;
			}

			return InternalUtilities.GetLanguageService<IIecplObjectProtection>(block);
		}

		/// <summary>
		/// Checks if the corresponding block is KHP or not
		/// </summary>
		/// <param name="coreBlock">The block to check.</param>
		/// <returns>True if the block has any protection set.</returns>
		private bool IsKnowHowProtected(ICoreObject coreBlock)
		{
			// Any protection value of 1 or more counts as protected; only 0 and negative values
			// mean unprotected.
			return (int)coreBlock.GetCoreAttributes().Protection >= 1;
		}
	}
}
