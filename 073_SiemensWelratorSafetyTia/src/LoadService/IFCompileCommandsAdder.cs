namespace Siemens.Welrator.Safety.Tia.LoadService
{
    public interface IFCompileCommandsAdder
    {
        /// <summary>
        /// Adds the F-compile commands to the list of objects compiled before a download; true where commands were added.
        /// </summary>
        bool AddCompileCommandsToList(System.Collections.Generic.IList<Siemens.Automation.DomainServices.NeedCompile> objectsToCompileList, Siemens.Welrator.Safety.Interface.FOM.IUnspecificCpu cpu);
    }
}
