using System;
using Start;
using Xunit;

namespace Tests
{
    public class LangEditorsTests
    {
        [Fact]
        public void OpenBlockJobFindsTheCodeBlockEditorStarterWhichNeedsAnEditorViewFrameFactory()
        {
            // The editor starter meta names 006's code block starter for OB, FB and FC; its builder needs the language editor's
            // view frame factory, which the tree does not hold. A data block has no starter.
            const string refused = "refused: The editor starter Dlc Siemens.Welrator.PlcLanguages.BlockEditorFrame.CodeBlockEditorStarter cannot be loaded. "
                + "(ArgumentNullException: Value cannot be null. Parameter name: editorViewFrameFactory)";
            Assert.Equal(string.Join(Environment.NewLine,
                    $"FB1: edit command {refused}, editor registered: none, open editor: {refused}",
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
