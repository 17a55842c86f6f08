/*
 * Checks that the trigger ranges survive a round trip through the trigger record, and that the
 * swap-triggers toggle is written to its own bit of the special-feature word and read back at its
 * own index. Each test saves the statics it changes and restores them in finally.
 */
using UWPAdvance.Advances;
using UWPAdvance.Gamepad;
using UWPAdvance.Sticks;
using UWPAdvance.Triggers;
using Xunit;

namespace UWPAdvance.Tests
{
    public class TriggersTests
    {
        /// <summary>
        /// Returns the four values in the order left start, left end, right start, right end;
        /// SetRanges reads them back in the same order.
        /// </summary>
        static int[] Ranges() => new[] { S_Triggers.leftStart_value, S_Triggers.leftEnd_value, S_Triggers.rightStart_value, S_Triggers.rightEnd_value };

        static void SetRanges(int[] r)
        {
            S_Triggers.leftStart_value = r[0];
            S_Triggers.leftEnd_value = r[1];
            S_Triggers.rightStart_value = r[2];
            S_Triggers.rightEnd_value = r[3];
        }

        // 扳机范围：S_Triggers -> 同步的记录 (getTriggers) -> 读回 (getS_Triggers)，左右不混
        [Fact]
        public void TriggerRangesSurviveTheRecordRoundTrip()
        {
            int[] saved = Ranges();
            try
            {
                SetRanges(new[] { 10, 200, 30, 240 });
                BasicAdvance.trigger_params_record_t record = BasicAdvanceUI.getTriggers();
                // Distinct values on each side, so mixing up left and right fails the comparison.
                Assert.Equal(new[] { 10, 200, 30, 240 }, BasicAdvanceUI.getS_Triggers(record));
            }
            finally { SetRanges(saved); }
        }

        // 交换扳机键：同步写 bit 128（不是摇杆交换的 bit 16），读回到 S_Triggers.isLR_Flip 所取的 data[5]
        [Fact]
        public void SwapTriggersIsBit128AndReadsBack()
        {
            bool savedTriggers = S_Triggers.isLR_Flip, savedSticks = S_Sticks.isLR_Flip;
            try
            {
                S_Triggers.isLR_Flip = true;
                // The stick swap is cleared so that only the trigger bit can be set.
                S_Sticks.isLR_Flip = false;
                BasicAdvance.joy_trigger_special_feature_t feature = BasicAdvanceUI.getSpecialFeature();
                // Masking with 128 | 16 keeps both swap bits: 128 means the trigger bit is set and
                // the stick bit is clear.
                Assert.Equal(128u, feature.feature & (128u | 16u));
                bool[] read = BasicAdvanceUI.getS_SpecialFeature(feature);
                Assert.True(read[5]);
                // Index 4 belongs to the stick swap (see SticksTests), so it must stay false.
                Assert.False(read[4]);
            }
            finally
            {
                S_Triggers.isLR_Flip = savedTriggers;
                S_Sticks.isLR_Flip = savedSticks;
            }
        }
    }
}
