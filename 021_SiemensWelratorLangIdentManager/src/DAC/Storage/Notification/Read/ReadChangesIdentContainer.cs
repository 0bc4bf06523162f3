/*
 * Carries the names of attributes changed on the ident container and answers whether there are
 * any.
 */
using System.Collections.Generic;
using System.Linq;
using IdentManager = Siemens.Welrator.Lang.IdentManager;
using DAC = Siemens.Welrator.Lang.IdentManager.DAC;
using DOL = Siemens.Welrator.Lang.IdentManager.DOL;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification.Read
{
    internal class ReadChangesIdentContainer
    {
        public ReadChangesIdentContainer(IEnumerable<string> changedAttributes)
        {
            ChangedAttributes = changedAttributes;
        }

        public IEnumerable<string> ChangedAttributes { get; }

        /// <summary>
        /// Any() enumerates the stored sequence on each read, so an empty sequence gives false.
        /// </summary>
        public bool HasChanges => ChangedAttributes.Any();
    }
}
