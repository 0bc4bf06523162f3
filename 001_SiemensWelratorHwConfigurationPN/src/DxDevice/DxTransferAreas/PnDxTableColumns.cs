/*
 * Holds the string ids used as attribute ids for the transfer-area table columns, plus the id of
 * the clipboard service. The numbers in the constant names skip 2 and 8, and the Columns array
 * holds eight column ids.
 */
using Siemens.Automation.CommonServices.Clipboard;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.RichControl.Storage;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.MessageHandling;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas
{
    class PnDxTableColumns
    {
        public const string Column0Icon = "Icon";
        public const string Column1Relation = "Relation";
        public const string Column3Type = "Type";
        public const string Column4Address1 = "Address1";
        public const string Column5Direction = "Direction";
        public const string Column6Partner = "Partner";
        public const string Column7Address2 = "Address2";
        public const string Column9Length = "Length";
        public const string AdapterClipboardServiceId = "Siemens.Automation.CommonServices.ClipboardService.Clipboard";
        /// <summary>
        /// An instance field, so each PnDxTableColumns object gets its own changeable array. The
        /// array lists the eight column ids and leaves out the clipboard service id.
        /// </summary>
        public string[] Columns = new string[] { Column0Icon, Column1Relation, Column3Type, Column4Address1, Column5Direction, Column6Partner, Column7Address2, Column9Length };
    }
}
