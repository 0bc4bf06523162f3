namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// Starts a query on a source: DataContainer.From(source).Where(...).OrderBy(...).Select().
    /// </summary>
    internal static class DataContainer
    {
        public static IDataContainer<TData> From<TData>(IDataSource<TData> source)
        {
            return new DataContainer<TData>(source);
        }
    }
}
