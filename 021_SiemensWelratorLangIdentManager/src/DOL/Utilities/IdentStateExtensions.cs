namespace Siemens.Welrator.Lang.IdentManager.DOL.Utilities
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    /// <summary>
    /// Helper class used to deal with the lack of enhanced enum support in LT 4.x.
    /// </summary>
    internal static class IdentStateExtensions
    {
        /// <summary>
        /// Adds the single state to the combined identifier state if possible.
        /// </summary>
        /// <param name="identState">Combined identification state</param>
        /// <param name="stateToAdd">The state to add</param>
        /// <returns>The new identifier state</returns>
        public static IdentStates AddState(this IdentStates identState, IdentStates stateToAdd)
        {
            IdentStates combinedState = identState;

            // Adding a severity value to an exiting value makes no sense
            if (IdentStates.VALID != stateToAdd &&
                IdentStates.RESOLVABLE != stateToAdd)
            {
                // Adding an error or other non-severity state clears RESOLVABLE, since an
                // identifier with problems is no longer plain resolvable; adding VALID or
                // RESOLVABLE keeps it.
                combinedState &= ~IdentStates.RESOLVABLE;
            }

            return combinedState | stateToAdd;
        }

        /// <summary>
        /// Removes the state stateToRemove from combined identifier state identState if possible.
        /// </summary>
        /// <param name="identState">Combined identifable state</param>
        /// <param name="stateToRemove">State to remove</param>
        /// <returns>The new identifier state</returns>
        public static IdentStates RemoveState(this IdentStates identState, IdentStates stateToRemove)
        {
            // Clears only the given bits; removing a state that is not set leaves the value
            // unchanged.
            IdentStates newState = identState & ~stateToRemove;

            // When nothing is left but VALID, the state falls back to RESOLVABLE, so removing the
            // last problem state restores a resolvable identifier.
            if (IdentStates.VALID == newState)
            {
                newState = IdentStates.RESOLVABLE;
            }

            return newState;
        }
    }
}
