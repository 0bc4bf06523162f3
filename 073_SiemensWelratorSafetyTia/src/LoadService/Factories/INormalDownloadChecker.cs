namespace Siemens.Welrator.Safety.Tia.LoadService.Factories
{
    // Internal, as ILoadMessageChecker is: NormalDownloadChecker.cs gives the other part (the base).
    internal partial interface INormalDownloadChecker
    {
    }
}
