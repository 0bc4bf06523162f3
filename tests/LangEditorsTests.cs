using System;
using Start;
using Xunit;

namespace Tests
{
    public class LangEditorsTests
    {
        [Fact]
        public void OpenBlockJobStopsAtTheLicenceCheckOfTheCodeBlockEditorStarter()
        {
            // The editor starter meta names 006's code block starter for OB, FB and FC; it attaches with the code block editor's
            // view frames, and opening refuses at the licence check, which stays in force. A data block has no starter.
            Assert.Equal(string.Join(Environment.NewLine,
                    "FB1: edit command ErrorRollback, editor registered: none, open editor: no editor (FailureLicenseIsMissing)",
                    "DB2: edit command ErrorRollback, editor registered: none, open editor: no editor (FailureNoEditorStarter)"),
                Host.Run("open-block", "FB1:FB:LAD", "DB2:DB:DB"));
        }

        [Fact]
        public void OpenBlockJobIsNotAuthorizedForABlockOfAReadOnlyProject()
        {
            Assert.StartsWith("FB1: edit command SorryNotAuthorized, editor registered: none",
                Host.Run("open-block", "readonly", "FB1:FB:LAD"));
        }
    }
}
