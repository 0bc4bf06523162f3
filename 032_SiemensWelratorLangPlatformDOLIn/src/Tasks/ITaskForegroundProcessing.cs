namespace Siemens.Welrator.Lang.Platform.DOLInternal.Tasks
{
    /// <summary>
    /// Interface which must be implemented by foreground processing tasks.
    /// </summary>
    /// <typeparam name="T"> generic parameter for passing a context object </typeparam>
    public interface ITaskForegroundProcessing<in T>
    {
        /// <summary>
        /// This method is called prior do the background processing christmas tree. 
        /// The type of the context determines the used implementation and should be unique.
        /// </summary>
        /// <param name="context"> context reference</param>
        void Prepare(T context);


        /// <summary>
        /// This method is called after execution of the background task and until performing the
        /// processing resource christmas tree. 
        /// The callback between both allows to perform individual processing after completion of the background task.
        /// The type of the context determines the used implementation and should be unique.
        /// </summary>
        /// <param name="context"> context reference</param>
        void Finish(T context);
    }
}
