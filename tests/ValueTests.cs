/*
 * Checks the value behaviour of the data types. A copy constructor must give a deep copy that is
 * equal to its source and has the same hash. Equality must compare every member, including lists
 * element by element in order, and must tell a null list from an empty one. ToString must print
 * each member's name and value. Each test starts from fresh Samples values, so changes never leak
 * between checks.
 */
using System.Collections.Generic;
using Xunit;

namespace Ixvera.IFace.Scani.Tests
{
    public class ValueTests
    {
        [Fact]
        public void ACopyOfScanSettingsIsDeepEqualAndHashesAlike()
        {
            ScanSettings original = Samples.Settings();
            var copy = new ScanSettings(original);
            // ==, !=, Equals, GetHashCode and a HashSet lookup are all checked, since a HashSet
            // finds a match only when both the hash and Equals agree.
            Assert.True(copy == original);
            Assert.False(copy != original);
            Assert.True(copy.Equals(original));
            Assert.Equal(original.GetHashCode(), copy.GetHashCode());
            Assert.Contains(copy, new HashSet<ScanSettings> {original});
            Assert.Contains(new SourceSetting(original.SourceSettings[0]), new HashSet<SourceSetting>(original.SourceSettings));

            // Each change reaches a different nested object or list element of the copy. The
            // original still equals a fresh sample only if the copy shares none of them.
            copy.Resolution.Width++;
            copy.ColorBalance.Value2++;
            copy.SourceSettings[0].PageSize.Height++;
            copy.SourceSettings[0].FrontSideRegions[0].OffsetX++;
            copy.SourceSettings[0].BackSideRegions[0].OffsetY++;
            copy.SourceSettings[0].FrontSideBitmapOperations[0].Scale++;
            copy.SourceSettings[0].BackSideBitmapOperations[0].Rotation = Rotation.RotSame;
            Assert.Equal(Samples.Settings(), original);
        }

        [Fact]
        public void ACopyOfAProcessInstructionIsDeepEqualAndHashesAlike()
        {
            ProcessInstruction original = Samples.Instructions()[0];
            var copy = new ProcessInstruction(original);
            Assert.True(copy == original);
            Assert.Equal(original.GetHashCode(), copy.GetHashCode());

            copy.Bitmap.EngineData[0]++;
            copy.PageSize.Width++;
            copy.RegionOfInterest.Height++;
            copy.BitmapOperations.Scale++;
            Assert.Equal(Samples.Instructions()[0], original);

            var offset = new Offset {X = 3, Y = -3};
            Assert.True(new Offset(offset) == offset);
            Assert.Equal(offset.GetHashCode(), new Offset(offset).GetHashCode());
        }

        [Fact]
        public void ValuesThatDifferInOneMemberAreUnequal()
        {
            ScanSettings settings = Samples.Settings();
            settings.IccProfile = null;
            Assert.NotEqual(Samples.Settings(), settings);

            settings = Samples.Settings();
            // The list keeps the same two elements in reversed order, which must count as unequal.
            settings.SourceSettings.Reverse();
            Assert.NotEqual(Samples.Settings(), settings);

            settings = Samples.Settings();
            // The second source setting has no back-side regions, so an empty list must differ
            // from an absent one.
            settings.SourceSettings[1].BackSideRegions = new List<RegionOfInterest>();
            Assert.NotEqual(Samples.Settings(), settings);

            ProcessInstruction instruction = Samples.Instructions()[0];
            // Reversing 3, 1, 2 gives 2, 1, 3, with the same elements in a different order.
            instruction.Bitmap.EngineData.Reverse();
            Assert.True(instruction != Samples.Instructions()[0]);
            // Value1 = 1 with Value2 = 0 against Value1 = 0 with Value2 = 1: the same numbers in
            // swapped members must differ.
            Assert.False(new ColorBalance {Value1 = 1} == new ColorBalance {Value2 = 1});
            // Comparing with null through == gives false here rather than throwing.
            Assert.False(new PageSize {Width = 1} == null);
        }

        [Fact]
        public void ToStringNamesEachMemberAndItsValue()
        {
            ScanSettings settings = Samples.Settings();
            // ToString prints the type name, then "; name=value" for each member in snake_case. A
            // nested value such as resolution shows its own type and members inline, and a null
            // member shows as 'none'.
            Assert.Contains("; icc_profile=Adobergb;", settings.ToString());
            Assert.Contains("; resolution=Resolution; width=600; height=450;", settings.ToString());
            settings.IccProfile = null;
            Assert.Contains("; icc_profile='none';", settings.ToString());
            Assert.Contains("; back_side_regions='none';", settings.SourceSettings[1].ToString());
            Assert.Equal("BitmapOperations; rotation=Rot180; scale=25", Samples.Instructions()[0].BitmapOperations.ToString());
        }
    }
}
