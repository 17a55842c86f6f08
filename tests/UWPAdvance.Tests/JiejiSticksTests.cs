/*
 * Checks that the arcade stick and D-pad modes in S_JiejiSticks survive a write into record_Jieji
 * and a read back, and that readCRC clears the record's flag once its bytes no longer match the
 * stored CRC. xUnit creates a new instance for each test, so the field initializers snapshot the
 * shared record and mapping list before every test, and Dispose puts them back. Both tests empty
 * KeyMappings before PrepareWrite.
 */
using System.Collections.Generic;
using UWPAdvance.Advances;
using UWPAdvance.Gamepad;
using UWPAdvance.Mode;
using UWPAdvance.Sticks;
using Xunit;

namespace UWPAdvance.Tests
{
    public class JiejiSticksTests : System.IDisposable
    {
        /// <summary>
        /// Captured per test instance, because record_Jieji lives on the shared JiejiAdvance
        /// singleton.
        /// </summary>
        private readonly JiejiAdvance.user_custom_info_record_t savedRecord = JiejiAdvance.Instance.record_Jieji;
        private readonly List<S_Mappings> savedMappings = S_KeyMappings.KeyMappings;

        public void Dispose()
        {
            JiejiAdvance.Instance.record_Jieji = savedRecord;
            S_KeyMappings.KeyMappings = savedMappings;
            // The three mode values are not saved, so they are set back to 0 after each test.
            S_JiejiSticks.LS = S_JiejiSticks.RS = S_JiejiSticks.DP = 0;
        }

        [Fact]
        public void StickAndDpadModesSurviveSyncAndRead()
        {
            S_KeyMappings.KeyMappings = new List<S_Mappings>();
            S_JiejiSticks.LS = 1;
            S_JiejiSticks.RS = 0;
            S_JiejiSticks.DP = 1;
            JiejiAdvanceUI.Instance.PrepareWrite();
            // The expected value 0b01_00_01 (17) has 1 in its two outer two-bit groups and 0 in
            // the middle one, matching LS and DP set and RS clear.
            Assert.Equal(0b01_00_01u, JiejiAdvance.Instance.record_Jieji.joy_feature.feature);

            // Overwrite the statics with other values first, so the asserts below can only pass if
            // PrepareRefreshUI reloads them from the record.
            S_JiejiSticks.LS = S_JiejiSticks.DP = 0;
            S_JiejiSticks.RS = 1;
            JiejiAdvanceUI.Instance.PrepareRefreshUI();

            Assert.Equal((1, 0, 1), (S_JiejiSticks.LS, S_JiejiSticks.RS, S_JiejiSticks.DP));
            Assert.Equal(JiejiAdvanceUI.flag_enable, (long)JiejiAdvance.Instance.record_Jieji.flag);
        }

        [Fact]
        public void RecordWhoseCrcNoLongerMatchesIsMarkedInvalid()
        {
            S_KeyMappings.KeyMappings = new List<S_Mappings>();
            S_JiejiSticks.LS = 1;
            JiejiAdvanceUI.Instance.PrepareWrite();
            // Right after PrepareWrite the stored CRC matches the record, so the flag stays
            // enabled.
            JiejiAdvanceUI.Instance.readCRC();
            Assert.Equal(JiejiAdvanceUI.flag_enable, (long)JiejiAdvance.Instance.record_Jieji.flag);

            // Flipping the lowest bit of one key changes the record's bytes without recomputing
            // its CRC.
            JiejiAdvance.Instance.record_Jieji.map_key.key[3] ^= 1;
            JiejiAdvanceUI.Instance.readCRC();
            Assert.Equal(0u, JiejiAdvance.Instance.record_Jieji.flag);
        }
    }
}
