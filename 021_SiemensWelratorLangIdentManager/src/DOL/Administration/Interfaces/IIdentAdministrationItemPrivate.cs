/*
 * Extends an administration item with the private ident it was created for.
 */
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces {
    interface IIdentAdministrationItemPrivate : IIdentAdministrationItem {
        IIdentPrivate Ident { get; }
    }
}
