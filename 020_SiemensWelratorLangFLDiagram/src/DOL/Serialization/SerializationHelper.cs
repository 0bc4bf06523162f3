/*
 * Builds a diagnostic text for a net element that refers to a missing ident, shows it to the user
 * through the notification helper and returns the same text. Lines for element UId, ident RefId,
 * net number, net RefId, net title and block name, type and number follow the base message. Each
 * field is left blank when the compile unit or its parent block is absent.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.NotifyFlag;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using System.Text;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization
{
    /// <summary>
    /// Helper Methods for Net Serialization
    /// </summary>
    internal static class SerializationHelper
    {
        public static string GetGeneralExceptionMessageForMissingIdent(this IFLDNet net, int netElementUId, int missingIdentRefId, string baseMessage)
        {
            if (net == null)
                throw new ArgumentNullException("net");

            ICompileUnit cUnit = net.Dependency.CompileUnit;
            IBlock block = cUnit == null ? null : cUnit.Parent;
            string cUnitTitle = cUnit != null ? cUnit.Title : string.Empty;

            // build message string containing more information for user, especially for generated blocks with missing idents 
            StringBuilder stringBuilder = new StringBuilder(baseMessage ?? string.Empty);
            stringBuilder.AppendFormat("Net element UId: {0}", netElementUId);
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("Ident RefId: {0}", missingIdentRefId);
            stringBuilder.AppendLine();
            // The net number is the compile unit's one-based position in its block; for example,
            // the compile unit at index 2 prints 3.
            stringBuilder.AppendFormat("Net number: {0}", block == null ? string.Empty : (block.CompileUnits.IndexOf(cUnit) + 1).ToString());
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("NetRefId: {0}", cUnit == null ? string.Empty : cUnit.RefID.ToString());
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("NetName: {0}", string.IsNullOrWhiteSpace(cUnitTitle) ? string.Empty : cUnitTitle);
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("Block: {0} ({1}{2})", block != null ? block.Name : null, block == null ? string.Empty : block.Blocktype.AsString(), block == null ? string.Empty : block.Number.ToString());

            string messageString = stringBuilder.ToString();

            // The message is shown before it is returned, so every call raises a user
            // notification.
            NotifyTypeMessage.showMessageToUser(true, NotifyTypeMessage.NotifyType, messageString);

            return messageString;
        }
    }
}
