using System;
using Start;
using Xunit;

namespace Tests
{
    // Their jobs make controller targets in the start's one project, which the software target service lists whole.
    [Collection("Controller targets")]
    public class LangTechnologyTests
    {
        [Fact]
        public void AddDialogJobLeavesOutTheButtonsOfAnotherFamilyAndFollowsTheCollapsedDetailsWithItsHeight()
        {
            // One button, for the S7-1500 family only: the start's PLC (no PLC business logic) is of none.
            const string Buttons = "<AddNewTO><Namespace>N</Namespace><Assembly>LangGroup</Assembly>"
                + "<Section family=\"S71500\"><Button techCategory=\"Motion\" tabIndex=\"1\"><Icon>Motion</Icon><Label>Motion</Label><ToolTip>Motion</ToolTip><Cascaded>false</Cascaded></Button></Section></AddNewTO>";
            string[] shown = Host.Run("to-add-dialog", Buttons, "collapse").Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal("technology buttons: none", shown[1]);
            Assert.Contains("      Button buttonOK 'buttonOK.Text' disabled", shown);
            Assert.Equal("collapse the details: buttons at y 0, dialog 701x100", shown[shown.Length - 1]);
        }

        [Fact]
        public void AddDialogJobMakesTheButtonsOfThePlcsFamilyWithoutTheirMissingIconsAndStopsAtTheSystemLibrary()
        {
            // The start's PLC is of no family: a section of none holds its buttons; their icons are not in the assembly.
            const string Buttons = "<AddNewTO><Namespace>N</Namespace><Assembly>LangGroup.dll</Assembly>"
                + "<Section family=\"\"><Button techCategory=\"Motion\" tabIndex=\"1\"><Icon>Motion</Icon><Label>Motion</Label><ToolTip>Motion</ToolTip><Cascaded>false</Cascaded></Button></Section></AddNewTO>";
            // The instruction browser (006's DLC) is made and lists the system library, whose content is installation data.
            Assert.StartsWith("stopped at the system library: NullReferenceException (in LibraryContentService.GetBasicTree); its content manager LcsResourceManager did not load: BlockLogicException",
                Host.Run("to-add-dialog", Buttons));
        }

        [Fact]
        public void AddDialogJobWithoutButtonFilesIsRefusedWithTheMessageThatSaysSo()
        {
            Assert.Equal("refused: ButtonXmlFileNotFound: MsgNoToInstall", Host.Run("to-add-dialog", "-"));
        }
    }
}
