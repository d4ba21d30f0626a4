/*
 * Unit checks that need no wizard and no bus traffic. They cover parsing a class reply into
 * members and finding each member by class, instance and member number. They also cover the two
 * model checks: the plain wildcard match, and the mask that grades a file's model against the
 * device's model.
 */
using BelmeLia.GalmeLio.EZZONECONFIGURATOR;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The rules the jobs rest on: reading a class reply, matching model numbers.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void ClassReplyYieldsEachMemberInOrder()
        {
            // Class 1 instance 1: serial (string "12"), a U16 of 300, an enum of 30, a float, a
            // one-byte array and an empty supply list.
            byte[] reply = { 0x02, 0x05, 1, 1, 6,
                7, 9, 3, (byte)'1', (byte)'2', 0,
                3, 3, 0x01, 0x2C,
                5, 7, 1, 30,
                6, 8, 0x3F, 0xC0, 0x00, 0x00,
                10, 0x0a, 1, 42,
                11, 0x0e, 0 };
            // ParseFrameOfBytes splits the reply into one Parameter per member. FindParameter then
            // looks each member up by class, instance and member number and returns its index in
            // the array.
            Parameter[] members = Parameter.ParseFrameOfBytes(reply);
            Assert.Equal(6, members.Length);
            Assert.Equal("12", members[Parameter.FindParameter(1, 1, 7, members)].getValueString());
            Assert.Equal("300", members[Parameter.FindParameter(1, 1, 3, members)].getValueString());
            Assert.Equal("30", members[Parameter.FindParameter(1, 1, 5, members)].getValueString());
            Assert.Equal(1.5f, members[Parameter.FindParameter(1, 1, 6, members)].getValue());
            Assert.Equal("42", members[Parameter.FindParameter(1, 1, 10, members)].getValueString());
            Assert.Equal("", members[Parameter.FindParameter(1, 1, 11, members)].getValueString());
            // Member 9 is not in the reply, so FindParameter returns -1 instead of an index.
            Assert.Equal(-1, Parameter.FindParameter(1, 1, 9, members));
        }

        [Fact]
        public void ModelPatternMatchesWithWildcards()
        {
            Assert.True(FileAPI.CheckCompatibility("TC20-A1B2-0000", "TC20-****-****"));
            Assert.False(FileAPI.CheckCompatibility("TC21-A1B2-0000", "TC20-****-****"));
            // A length mismatch fails, even where a star could stand for the missing characters.
            Assert.False(FileAPI.CheckCompatibility("AB3", "AB3*X"));
            Assert.False(FileAPI.CheckCompatibility("ABCD", "AB*"));
        }

        [Fact]
        public void ModelMaskJudgesAFileAgainstTheDevice()
        {
            string mask = "!!!!-?!!!-****";
            Assert.Equal(WatbusEnumerations.Compatiblity.FullCompatible, WatbusAPI.CheckCompatibility(mask, "TC20-A1B2-0000", "TC20-A1B2-0000"));
            // The test expects different grades by where the models differ. A difference under '?'
            // gives Compatible. A difference under '!' gives NotCompatible. A shorter device model
            // gives DifferInLength.
            Assert.Equal(WatbusEnumerations.Compatiblity.Compatible, WatbusAPI.CheckCompatibility(mask, "TC20-B1B2-0000", "TC20-A1B2-0000"));
            Assert.Equal(WatbusEnumerations.Compatiblity.NotCompatible, WatbusAPI.CheckCompatibility(mask, "TC20-A1B2-0000", "TC30-A1B2-0000"));
            Assert.Equal(WatbusEnumerations.Compatiblity.DifferInLength, WatbusAPI.CheckCompatibility(mask, "TC20-A1B2-0000", "TC20-A1B2"));
        }
    }
}
