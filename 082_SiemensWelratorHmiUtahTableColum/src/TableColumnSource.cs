/*
 * Holds a table column's source references: archive, archive entry and tag handles plus a pulse
 * value. The constructor starts every handle as HmiObjectHandle.Empty and sets Pulse to 1.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.TableColumn
{
    public class TableColumnSource
    {
        #region - members -
        IHmiTableColumn tableColumnObject = null;
        #endregion

        #region - constructors -

        public TableColumnSource(IHmiTableColumn tableColumn)
        {
            tableColumnObject = tableColumn;

            // 1.0 converts to the decimal value 1, the pulse a new source starts with.
            Pulse = Convert.ToDecimal(1.0);

            this.Tag = HmiObjectHandle.Empty;
            this.Archive = HmiObjectHandle.Empty;
            this.ArchiveEntry = HmiObjectHandle.Empty;
        }

        #endregion

        #region - public properties

        /// <value>Objekt that is source for column</value>
        public HmiObjectHandle Archive { get; set; }

        /// <value>Objekt that is source for column</value>
        public HmiObjectHandle ArchiveEntry { get; set; }

        /// <value>Objekt that is source for column</value>
        public HmiObjectHandle Tag { get; set; }

        /// <value>Source trigger</value>
        public decimal Pulse { get; set; }

        #endregion
    }
}
