using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.FPlugin.Integration.Invocation
{
    internal partial class MethodInvocation : AbstractDlc, IFailsafeFaultInsertionTest
    {
    }
}
