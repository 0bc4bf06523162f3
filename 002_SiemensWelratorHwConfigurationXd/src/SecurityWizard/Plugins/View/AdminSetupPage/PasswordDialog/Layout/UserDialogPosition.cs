/*
 * An immutable pair of doubles returned by the layout code, holding either a dialog size or a
 * control position.
 */
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog.Layout
{
    internal struct UserDialogPosition : IEquatable<UserDialogPosition>
    {
        internal double X { get; }
        internal double Y { get; }

        internal UserDialogPosition(double x, double y)
           : this()
        {
            X = x;
            Y = y;
        }

        #region Implementation of IEquatable<UserDialogPosition>

        /// <summary>
        /// Compares X first and checks Y only when X matches; the struct itself does not override
        /// Equals.
        /// </summary>
        bool IEquatable<UserDialogPosition>.Equals(UserDialogPosition userDialogPosition)
        {
            if (X.Equals(userDialogPosition.X))
            {
                return Y.Equals(userDialogPosition.Y);
            }

            return false;
        }

        #endregion

    }
}
