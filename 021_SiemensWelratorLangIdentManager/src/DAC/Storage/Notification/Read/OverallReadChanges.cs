/*
 * Bundles three independent change reports, for ident core objects, parts and the ident container,
 * into one immutable object so they can be passed and inspected together.
 */
using System;
using ObjectFrame = Siemens.Automation.ObjectFrame;
using IdentManager = Siemens.Welrator.Lang.IdentManager;
using DAC = Siemens.Welrator.Lang.IdentManager.DAC;
using DOL = Siemens.Welrator.Lang.IdentManager.DOL;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification.Read
{
    internal sealed class OverallReadChanges
    {
        /// <summary>
        /// Each argument is required and is checked before the next; a null one throws
        /// ArgumentNullException naming it, so the three getters never return null once
        /// construction succeeds.
        /// </summary>
        public OverallReadChanges(ReadChangesIdentCoreObjects readChangesIdentCoreObjects,
            ReadChangesParts readChangesParts,
            ReadChangesIdentContainer readChangesIdentContainer)
        {
            ReadChangesOfIdentCoreObjects =
                readChangesIdentCoreObjects ??
                throw new ArgumentNullException(nameof(readChangesIdentCoreObjects));
            ReadChangesOfParts =
                readChangesParts ??
                throw new ArgumentNullException(nameof(readChangesParts));
            ReadChangesOfIdentContainer =
                readChangesIdentContainer ??
                throw new ArgumentNullException(nameof(readChangesIdentContainer));
        }

        public ReadChangesIdentCoreObjects ReadChangesOfIdentCoreObjects { get; }

        public ReadChangesParts ReadChangesOfParts { get; }

        public ReadChangesIdentContainer ReadChangesOfIdentContainer { get; }
    }
}
