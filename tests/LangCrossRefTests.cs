/*
 * Tests for the xref-filter job. Its first argument is a filter choice ("-" for none) and each
 * further argument describes an object by type and name, a tag also by data type, operand range
 * and its uses. The job answers with the choice list and then one line for each object that
 * passes, giving its support class and filter types.
 */
using System;
using Start;
using Xunit;

namespace Tests
{
    public class LangCrossRefTests
    {
        /// <summary>
        /// Every output starts with this line, and the object lines follow the order of these
        /// choices.
        /// </summary>
        const string Choices = "choices: Ob, Fb, Fc, OcDb, Instruction, Tag, PlcInputTag, PlcOutputTag, PlcMemoryTag, UserDefinedDataType, Constant, Tdb, Label, Brivobex, Db, UdtMember, TagMember, Step7Types";

        [Fact]
        public void FilterJobListsTheObjectsWithTheirSupportFilterTypesAndUsesInTheOrderOfTheFilterChoices()
        {
            // The lines do not follow the argument order. OcDb comes before Tag, which comes
            // before UserDefinedDataType, and the code block's Unspecified comes last. The two Tag
            // lines keep their argument order.
            Assert.Equal(string.Join(Environment.NewLine, Choices,
                "Data (Active) support DataBlockXRefSupport: OcDb",
                "Start Bool (Active) support PlcTagXRefSupport: Tag, PlcInputTag",
                "  used in Main network 2 uid 21",
                "  used in Main network 3 uid 5",
                "Level Int (Active) support PlcTagXRefSupport: Tag, PlcMemoryTag",
                "Motor_T (Active) support UdtXRefSupport: UserDefinedDataType",
                "Main (Active) support CodeBlockXRefSupport: Unspecified"),
                Host.Run("xref-filter", "-", "EAMTZTagData:Start:Bool:1@Main/2/21,Main/3/5", "CodeBlockData:Main", "EAMTZTagData:Level:Int:3", "UserTypeData:Motor_T", "DataBlockData:Data"));
        }

        [Fact]
        public void ATagPassesTheFilterOfItsOperandRangeAsWellAsTheTagFilter()
        {
            // With the PlcOutputTag choice only Valve passes, since its filter types include
            // PlcOutputTag; Start and the UDT drop out.
            Assert.Equal(string.Join(Environment.NewLine, Choices, "Valve Bool (Active) support PlcTagXRefSupport: Tag, PlcOutputTag"),
                Host.Run("xref-filter", "PlcOutputTag", "EAMTZTagData:Start:Bool:1", "EAMTZTagData:Valve:Bool:2", "UserTypeData:Motor_T"));
            // A tag whose operand range adds no filter type still passes the plain Tag choice.
            Assert.EndsWith("Timer Int (Active) support PlcTagXRefSupport: Tag", Host.Run("xref-filter", "Tag", "EAMTZTagData:Timer:Int:4"));
        }

        [Fact]
        public void AnUnknownOperandRangeAndAnObjectNoSupportHandlesAreRefused()
        {
            // Operand range 7 gets no filter type, so the job throws instead of dropping the tag.
            Assert.Equal("Unknown operand range 7", Assert.Throws<InvalidOperationException>(() => Host.Run("xref-filter", "-", "EAMTZTagData:Timer:Int:7")).Message);
            // A type with no XRefSupport is refused with an ArgumentException that names the type.
            Assert.Equal("No valid XRefSupport found for browsable type 'Siemens.Automation.DomainModel.TagTableData'",
                Assert.Throws<ArgumentException>(() => Host.Run("xref-filter", "-", "TagTableData:Tags")).Message);
        }
    }
}
