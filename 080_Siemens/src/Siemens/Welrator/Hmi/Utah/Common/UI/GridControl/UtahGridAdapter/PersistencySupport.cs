namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter
{
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Framework;

    /// <summary>
    /// Keeps the column layout (width, hidden) of a grid in the project's settings under the grid's
    /// test id, reads it back into the column descriptions and writes the grid's columns into it.
    /// </summary>
    public class PersistencySupport
    {
        private readonly string settingsName;
        private readonly IContext context;
        private Settings settings;

        public PersistencySupport(string autoTestId, IContext context)
        {
            this.settingsName = "GridLayout." + autoTestId;
            this.context = context;
        }

        /// <summary>True where a layout of the grid has been saved.</summary>
        public bool PersistentDataExists
        {
            get
            {
                Settings stored = this.Stored(false);
                return stored != null && stored.Dictionary != null && stored.Dictionary.Count != 0;
            }
        }

        /// <summary>Gives the descriptions the saved widths and hidden states.</summary>
        public ColumnDescription[] ReadSettings(ColumnDescription[] columns)
        {
            Settings stored = this.Stored(false);
            if (stored == null || columns == null)
            {
                return columns;
            }
            foreach (ColumnDescription column in columns)
            {
                if (column == null)
                {
                    continue;
                }
                if (stored.Contains(column.PropertyName + ".Width") && stored[column.PropertyName + ".Width"] is int width)
                {
                    column.Width = width;
                }
                if (stored.Contains(column.PropertyName + ".Hidden") && stored[column.PropertyName + ".Hidden"] is bool hidden)
                {
                    column.Hidden = hidden;
                }
            }
            return columns;
        }

        /// <summary>Saves the widths and hidden states of the grid's columns.</summary>
        public void WriteSettings(ColumnDescription[] columns, IGrid body)
        {
            Settings stored = this.Stored(true);
            if (stored == null || columns == null)
            {
                return;
            }
            foreach (ColumnDescription column in columns)
            {
                if (column == null)
                {
                    continue;
                }
                if (body != null)
                {
                    this.TransferColumnSettings(body.Columns[column.PropertyName], column);
                }
                stored[column.PropertyName + ".Width"] = column.Width;
                stored[column.PropertyName + ".Hidden"] = column.Hidden;
            }
        }

        /// <summary>Takes the width and visibility of the grid's column into its description.</summary>
        public void TransferColumnSettings(Column column, ColumnDescription description)
        {
            if (column != null && description != null)
            {
                description.Width = column.Width;
                description.Hidden = !column.Visible;
            }
        }

        private Settings Stored(bool create)
        {
            if (this.settings == null && this.context != null)
            {
                this.settings = Settings.Open(this.settingsName, this.context);
                if (this.settings == null && create)
                {
                    this.settings = Settings.Create(this.settingsName, this.context);
                }
            }
            return this.settings;
        }
    }
}
