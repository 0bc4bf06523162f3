/*
 * Tests the safety model's attribute sets and serializable types: writing an attribute set and
 * reading it back, the copy an array attribute hands out, the rules for failsafe version elements,
 * and a protobuf round trip of a stored program info. Most cases run through the safety-model job.
 * The others build model objects directly after loading the start.
 */
using System;
using System.IO;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms;
using Start;
using Xunit;

namespace Tests
{
    public class SafetyModelTests
    {
        [Fact]
        public void SafetyModelJobWritesAnAttributeSetAndReadsItBackThroughANewSet()
        {
            // BlockType=-3 shows that a negative value comes back unchanged, and the XML text is
            // stored as given.
            string result = Host.Run("safety-model", "IFBlockInfo", "BlockNumber=7", "IsHiddenFromUser=true", "BlockType=-3", "OldBlockNameLookupTable=<t a=\"1\"/>");

            Assert.Equal(string.Join(Environment.NewLine, "BlockNumber=7", "IsHiddenFromUser=True", "BlockType=-3", "OldBlockNameLookupTable=<t a=\"1\"/>"), result);
            // An attribute name the set does not have is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => Host.Run("safety-model", "IFBlockInfo", "NoSuchAttribute=1"));
        }

        [Fact]
        public void AnArrayReadFromAnAttributeChangesTheStoredValueOnlyWhenSetAgain()
        {
            // These objects are built directly rather than inside a job, so the start is loaded
            // first.
            Host.Load();
            ICoreObject info = OnlineFailsafeInfo.CreateInstance(new CoreContext());
            var key = (IFKey)info.GetAttributeSet(typeof(IFKey));
            key.Keys = new ArrayOfKeys(new[] { new FKeyStructure(0x1234), new FKeyStructure(0x5600) });

            // The array read here is changed below, but the stored keys stay 0x1234 and 0x5600
            // until the array is assigned back.
            ArrayOfKeys keys = key.Keys;
            keys[0] = new FKeyStructure(1);
            keys.RemoveAt(1);

            Assert.Equal(new[] { 0x1234, 0x5600 }, Keys(key.Keys));
            key.Keys = keys;
            Assert.Equal(new[] { 1 }, Keys(((IFKey)info.GetAttributeSet(typeof(IFKey))).Keys));
        }

        [Fact]
        public void FailsafeVersionsTakeUtcBuildTimesAndNamesUpTo128CharactersInComposedForm()
        {
            // A time marked Z is read as UTC and printed in round-trip form with seven fraction
            // digits.
            Assert.Equal("FailsafeVersions=2024-01-02T03:04:05.0000000Z,V1,1,Basic,2",
                Host.Run("safety-model", "IFailsafeVersion", "FailsafeVersions=2024-01-02T03:04:05Z,V1,1,Basic,2"));
            // The same time without Z is not UTC, so it is refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => Host.Run("safety-model", "IFailsafeVersion", "FailsafeVersions=2024-01-02T03:04:05,V1,1,Basic,2"));

            // "Cafe" followed by a combining acute accent is stored in composed form, one
            // character shorter.
            var version = new FailsafeVersionElement(DateTime.UtcNow, null, 1, "Cafe\u0301", 2);
            Assert.Equal("Caf\u00e9", version.Name);
            // 129 characters is one over the 128 allowed.
            Assert.Throws<ArgumentOutOfRangeException>(() => version.Name = new string('n', 129));
        }

        [Fact]
        public void AStoredProgramInfoWithAnFCommunicationIsReadBack()
        {
            var programInfo = new FailsafeProgramInfoSerializableV14();
            programInfo.FCommunications.Add(new FCommunicationSerializableV15("COMM1", 200, "guid-1", Direction.Output, 7));

            using (var stream = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(stream, programInfo);
                stream.Position = 0;
                // Assert.Single fails unless exactly one communication comes back from the
                // deserialized program info.
                FCommunicationSerializableV15 communication = Assert.Single(ProtoBuf.Serializer.Deserialize<FailsafeProgramInfoSerializableV14>(stream).FCommunications);

                Assert.Equal("COMM1", communication.CommunicationName);
                Assert.Equal(200, communication.Timeout);
                Assert.Equal(Direction.Output, communication.Direction);
                Assert.Equal(7u, communication.RidOfAssociatedIdb);
            }
        }

        /// <summary>
        /// Copies the Key of each element into an int array so that Assert.Equal can compare whole
        /// sequences; an empty ArrayOfKeys gives an empty array.
        /// </summary>
        static int[] Keys(ArrayOfKeys keys)
        {
            var values = new int[keys.Count];
            for (int i = 0; i < keys.Count; i++)
            {
                values[i] = keys[i].Key;
            }
            return values;
        }
    }
}
