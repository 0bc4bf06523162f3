using System;
using Start;
using Xunit;

namespace Tests
{
    public class LangEditorsTests
    {
        [Fact]
        public void OpenBlockJobRunsTheEditCommandAndFindsNoEditorStarterForTheBlock()
        {
            Assert.Equal(string.Join(Environment.NewLine,
                    "FB1: edit command ErrorRollback, editor registered: none, open editor: no editor (FailureNoEditorStarter)",
                    "FC2: edit command ErrorRollback, editor registered: none, open editor: no editor (FailureNoEditorStarter)"),
                Host.Run("open-block", "FB1:FB:LAD", "FC2:FC:FBD"));
        }

        [Fact]
        public void OpenBlockJobIsNotAuthorizedForABlockOfAReadOnlyProject()
        {
            Assert.StartsWith("FB1: edit command SorryNotAuthorized, editor registered: none",
                Host.Run("open-block", "readonly", "FB1:FB:LAD"));
        }
    }
}
