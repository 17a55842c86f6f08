/*
 * Follows a key mapping from the selection popup into a device record and back. updateKeyMappings
 * changes one entry of the shared S_KeyMappings.KeyMappings list, PrepareWrite on
 * XboxWiredAdvanceUI or JiejiAdvanceUI writes the list into that device's record, and
 * getS_Mappings rebuilds a list from the record. Each test saves the shared list and record first
 * and restores them in finally, so a failed assert leaves no state behind for other tests.
 */
using System.Collections.Generic;
using System.Linq;
using UWPAdvance.Advances;
using UWPAdvance.Gamepad;
using UWPAdvance.Mode;
using UWPAdvance.Tools;
using Xunit;

namespace UWPAdvance.Tests
{
    // 按键映射：弹窗选定 -> S_KeyMappings.updateKeyMappings -> 同步写入记录 -> 读回
    public class MappingTests
    {
        /// <summary>
        /// Turns each entry into a (type, mapping) tuple, so Assert.Equal compares lists by
        /// content, element by element.
        /// </summary>
        static List<(KeyMap, KeyMap)> Pairs(List<S_Mappings> list) => list.Select(m => (m.type, m.mapping)).ToList();

        /// <summary>
        /// Goes through the same updateKeyMappings call that a choice in the popup makes.
        /// </summary>
        static void Choose(KeyMap type, KeyMap mapping) =>
            S_KeyMappings.updateKeyMappings(new S_Mappings { type = type, mapping = mapping });

        [Fact]
        public void XboxWiredSyncWritesTheChosenMappingIntoItsSlotAndReadsItBack()
        {
            var saved = S_KeyMappings.KeyMappings;
            var savedRecord = XboxWiredAdvance.Instance.record_xboxwired;
            try
            {
                // Starts from the list built out of a newly allocated record, so earlier tests
                // leave nothing in it.
                S_KeyMappings.KeyMappings = BasicAdvanceUI.getS_Mappings(SHBuffer.malloc<BasicAdvance.mode_map_key_record_t>());
                Choose(KeyMap.KeyMap_A, KeyMap.KeyMap_B);
                Choose(KeyMap.KeyMap_Start, KeyMap.KeyMap_N);

                XboxWiredAdvanceUI.Instance.PrepareWrite();

                var map_key = XboxWiredAdvance.Instance.record_xboxwired.map_key;
                // The MAP_A slot holds the chosen target B as a uint, the form the record stores.
                Assert.Equal((uint)KeyMap.KeyMap_B, map_key.mode.key[(int)BasicAdvance.MAP_KEY_E.MAP_A]);
                // Choosing a target for Start must leave the MAP_SELECT slot holding
                // KeyMap_Select.
                Assert.Equal((uint)KeyMap.KeyMap_Select, map_key.mode.key[(int)BasicAdvance.MAP_KEY_E.MAP_SELECT]);
                // Rebuilding the list from the written record must give the same pairs, in the
                // same order, as the list that was written.
                Assert.Equal(Pairs(S_KeyMappings.KeyMappings), Pairs(BasicAdvanceUI.getS_Mappings(map_key)));
            }
            finally
            {
                S_KeyMappings.KeyMappings = saved;
                XboxWiredAdvance.Instance.record_xboxwired = savedRecord;
            }
        }

        [Fact]
        public void UpdateKeyMappingsChangesOnlyTheGivenKey()
        {
            var saved = S_KeyMappings.KeyMappings;
            try
            {
                S_KeyMappings.KeyMappings = BasicAdvanceUI.getS_Mappings(SHBuffer.malloc<BasicAdvance.mode_map_key_record_t>());
                // The expected list is the starting list with only the P1 entry replaced; every
                // other entry must stay exactly as it was.
                var expected = Pairs(S_KeyMappings.KeyMappings)
                    .Select(p => p.Item1 == KeyMap.KeyMap_P1 ? (KeyMap.KeyMap_P1, KeyMap.KeyMap_A) : p).ToList();

                Choose(KeyMap.KeyMap_P1, KeyMap.KeyMap_A);

                Assert.Equal(expected, Pairs(S_KeyMappings.KeyMappings));
            }
            finally
            {
                S_KeyMappings.KeyMappings = saved;
            }
        }

        // 街机 Turbo 键（CustomizePosition 里的 KeyMap_Share 按钮）占记录第 12 位（MAP_STAR）
        [Fact]
        public void JiejiSyncWritesTheTurboKeyMappingAndReadsItBack()
        {
            var saved = S_KeyMappings.KeyMappings;
            var savedRecord = JiejiAdvance.Instance.record_Jieji;
            try
            {
                // The flag is cleared before the starting list is built from the current record.
                JiejiAdvance.Instance.record_Jieji.flag = 0;
                S_KeyMappings.KeyMappings = JiejiAdvanceUI.getS_Mappings(JiejiAdvance.Instance.record_Jieji.map_key);
                Choose(KeyMap.KeyMap_Share, KeyMap.KeyMap_Swap);

                JiejiAdvanceUI.Instance.PrepareWrite();

                var map_key = JiejiAdvance.Instance.record_Jieji.map_key;
                // The Turbo key's target ends up in the MAP_STAR slot of the arcade record.
                Assert.Equal((uint)KeyMap.KeyMap_Swap, map_key.key[(int)JiejiAdvance.MAP_KEY.MAP_STAR]);
                Assert.Equal(Pairs(S_KeyMappings.KeyMappings), Pairs(JiejiAdvanceUI.getS_Mappings(map_key)));
            }
            finally
            {
                S_KeyMappings.KeyMappings = saved;
                JiejiAdvance.Instance.record_Jieji = savedRecord;
            }
        }
    }
}
