namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The step of an exchange action module specific handlers run in.</summary>
    public enum ExchangeActionStepNo
    {
        ModuleSpecific = 5000
    }

    /// <summary>The step of the finalization of an action the main functions run in.</summary>
    public enum FinalizeActionStepNo
    {
        MainFunctions = 5000
    }

    /// <summary>The steps of an action's execution: after the exchange.</summary>
    public enum ActionExecutionStepNo
    {
        ExchangePostExchange = 9000
    }
}
