/*
 * Covers the status bar actions (factory restore, detecting unsynced changes, resetting one tab)
 * and the Ultimate Wired profiles 1 to 3. Tests pick a device through PIDVID.current_PID, load
 * prepared records into the XboxWired, UltimateWired or Jieji singleton, and drive them through
 * GamepadManager or the device's UI singleton, checking both the records and the static tab state
 * (S_Sticks, S_Triggers, S_Vibration, S_KeyMappings). Because all of this state is shared, the
 * constructor snapshots every writable public static field of the UI state types and every public
 * instance field of the three singletons, and Dispose writes each one back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UWPAdvance.Advances;
using UWPAdvance.Gamepad;
using UWPAdvance.Mode;
using UWPAdvance.Sticks;
using UWPAdvance.Tools;
using UWPAdvance.Triggers;
using UWPAdvance.Vibration;
using Xunit;

namespace UWPAdvance.Tests
{
    // 状态栏：同步、重置当前页、恢复出厂；Ultimate 配置 1-3
    public class StatusBarProfilesTests : IDisposable
    {
        /// <summary>
        /// The enable flag as a uint, for the records' uint flag fields.
        /// </summary>
        static readonly uint On = (uint)BasicAdvanceUI.flag_enable;
        /// <summary>
        /// Each entry is (owner, field, value); owner is null for a static field.
        /// </summary>
        readonly List<(object, FieldInfo, object)> saved = new List<(object, FieldInfo, object)>();

        public StatusBarProfilesTests()
        {
            // Readonly and const fields are skipped because they cannot be written back in
            // Dispose.
            foreach (Type t in new[] { typeof(PIDVID), typeof(S_KeyMappings), typeof(BasicAdvanceUI), typeof(S_Sticks), typeof(S_Triggers), typeof(S_Vibration), typeof(S_JiejiSticks) })
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => !f.IsInitOnly && !f.IsLiteral))
                    saved.Add((null, f, f.GetValue(null)));
            foreach (object o in new object[] { XboxWiredAdvance.Instance, UltimateWiredAdvance.Instance, JiejiAdvance.Instance })
                foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    saved.Add((o, f, f.GetValue(o)));
        }

        public void Dispose()
        {
            foreach (var (o, f, v) in saved)
                f.SetValue(o, v);
        }

        /// <summary>
        /// Builds an Xbox Wired record in which every section is enabled and holds non-default
        /// values, so a factory restore has something to overwrite.
        /// </summary>
        static XboxWiredAdvance.custom_XboxWiredAdvance XboxRecord()
        {
            var r = SHBuffer.malloc<XboxWiredAdvance.custom_XboxWiredAdvance>();
            r.flag = r.map_key.flag = r.joystick.flag = r.trigger.flag = r.rumble.flag = r.special_feature.flag = On;
            r.map_key.mode.key = Enumerable.Repeat((uint)KeyMap.KeyMap_B, 20).ToArray();
            r.joystick.range[0].start_value = 30;
            r.joystick.range[1].end_value = 90;
            r.trigger.range[0].end_value = 100;
            r.rumble.range = new[] { 0.2f, 0.4f, 0.6f, 0.8f };
            // Sets bits 0, 12 and 13 of the special-feature word (1 + 4096 + 8192 = 12289).
            r.special_feature.feature = 1 | 4096 | 8192;
            return r;
        }

        /// <summary>
        /// Builds an enabled Ultimate profile whose 20 mapping keys all point to one key and whose
        /// left stick starts at stickStart.
        /// </summary>
        static UltimateWiredAdvance.ultimate_wired_new_user_custom_info_record_t Profile(KeyMap key, byte stickStart)
        {
            var p = SHBuffer.malloc<UltimateWiredAdvance.ultimate_wired_new_user_custom_info_record_t>();
            p.flag = p.map_key.flag = p.joystick.flag = On;
            p.map_key.mode.key = Enumerable.Repeat((uint)key, 20).ToArray();
            p.joystick.range[0].start_value = stickStart;
            return p;
        }

        /// <summary>
        /// The three profiles differ only in their mapping key, so the tests can tell which profile
        /// a change touched.
        /// </summary>
        static UltimateWiredAdvance.ultimate_wired_adapter_info_record_t Ultimate(KeyMap key1, KeyMap key2, KeyMap key3, byte stickStart)
        {
            var r = SHBuffer.malloc<UltimateWiredAdvance.ultimate_wired_adapter_info_record_t>();
            r.record1 = Profile(key1, stickStart);
            r.record2 = Profile(key2, stickStart);
            r.record3 = Profile(key3, stickStart);
            return r;
        }

        /// <summary>
        /// Index 0 and 1 give record1 and record2; any other index gives record3.
        /// </summary>
        static UltimateWiredAdvance.ultimate_wired_new_user_custom_info_record_t Slot(int i)
        {
            var r = UltimateWiredAdvance.Instance.ultimatewired_record;
            return i == 0 ? r.record1 : i == 1 ? r.record2 : r.record3;
        }

        [Fact]
        public void RestoreFactoryClearsTheConfigAndTheTabsShowTheDefaults()
        {
            PIDVID.current_PID = PIDVID.xboxWired_PID;
            XboxWiredAdvance.Instance.record_xboxwired = XboxRecord();

            // RestoreFactoryController.okButton_Click
            XboxWiredAdvanceUI.Instance.clearALL();
            XboxWiredAdvanceUI.Instance.PrepareRefreshUI();

            // Defaults after the restore: sticks 0 to 128, triggers 0 to 255 and vibration level 5
            // on all four motors.
            Assert.Equal(new[] { 0, 128, 0, 128 }, new[] { S_Sticks.leftStart_value, S_Sticks.leftEnd_value, S_Sticks.rightStart_value, S_Sticks.rightEnd_value });
            Assert.Equal(new[] { 0, 255, 0, 255 }, new[] { S_Triggers.leftStart_value, S_Triggers.leftEnd_value, S_Triggers.rightStart_value, S_Triggers.rightEnd_value });
            Assert.Equal(new[] { 5, 5, 5, 5 }, new[] { S_Vibration.l_value, S_Vibration.r_value, S_Vibration.l2_value, S_Vibration.r2_value });
            Assert.False(S_Sticks.isLeftX_Flip || S_Sticks.DeadZone || S_Sticks.fourdire);
            // Each of the first 12 mappings maps a key to itself.
            Assert.All(S_KeyMappings.KeyMappings.Take(12), m => Assert.Equal(m.type, m.mapping));
        }

        [Fact]
        public void AChangeOnATabIsSeenByIsSyncUntilTheSyncSavesANewResetPoint()
        {
            PIDVID.current_PID = PIDVID.xboxWired_PID;
            XboxWiredAdvance.Instance.record_xboxwired = XboxRecord();
            // HomeController.readCustomConfigDone
            GamepadManager.PrepareRefreshUI();
            GamepadManager.PrepareWrite();
            GamepadManager.saveReset();
            Assert.False(XboxWiredAdvanceUI.Instance.isSync());

            // 同步时读到的 profile flag 不算改动
            XboxWiredAdvance.Instance.record_xboxwired.reserve0 = 1;
            Assert.False(XboxWiredAdvanceUI.Instance.isSync());

            // 扳机页、震动页改动，StatusBarView.Timer_Tick；这两页也可重置
            S_Triggers.leftEnd_value = 200;
            S_Vibration.l_value = 5;
            GamepadManager.PrepareWrite();
            Assert.True(XboxWiredAdvanceUI.Instance.isSync());
            Assert.True(XboxWiredAdvanceUI.Instance.isReset(MenuType.MenuType_Trigger));
            Assert.True(XboxWiredAdvanceUI.Instance.isReset(MenuType.MenuType_Vibration));

            // StatusBarView.writeConfigDone
            GamepadManager.saveReset();
            Assert.False(XboxWiredAdvanceUI.Instance.isSync());
            Assert.False(XboxWiredAdvanceUI.Instance.isReset(MenuType.MenuType_Trigger));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void UltimateResetOfTheMappingTabRestoresOnlyTheCurrentProfilesSavedMappings(int slot)
        {
            PIDVID.current_PID = PIDVID.UltimateWired_PID;
            // The reset point holds X, Y and L1 for profiles 1 to 3 with stick start 0; the
            // current record holds B in every profile with stick start 40.
            UltimateWiredAdvance.Instance.ultimatewired_record_reset = Ultimate(KeyMap.KeyMap_X, KeyMap.KeyMap_Y, KeyMap.KeyMap_L1, 0);
            UltimateWiredAdvance.Instance.ultimatewired_record = Ultimate(KeyMap.KeyMap_B, KeyMap.KeyMap_B, KeyMap.KeyMap_B, 40);
            UltimateWiredAdvance.setCurslot(slot);

            // StatusBarView.resetButton_Click
            GamepadManager.reset(MenuType.MenuType_Mapping);
            GamepadManager.PrepareRefreshUI();

            KeyMap expected = new[] { KeyMap.KeyMap_X, KeyMap.KeyMap_Y, KeyMap.KeyMap_L1 }[slot];
            Assert.Equal(expected, S_KeyMappings.KeyMappings[0].mapping);
            // The left stick start stays at 40, so resetting the mapping tab does not touch the
            // stick tab.
            Assert.Equal(40, S_Sticks.leftStart_value);
            for (int i = 0; i < 3; i++)
                Assert.Equal((uint)(i == slot ? expected : KeyMap.KeyMap_B), Slot(i).map_key.mode.key[0]);
        }

        [Fact]
        public void JiejiResetOfTheSticksTabRestoresTheSavedSticksAndKeepsTheMappings()
        {
            PIDVID.current_PID = PIDVID.jieJi_PID;
            var reset = SHBuffer.malloc<JiejiAdvance.user_custom_info_record_t>();
            // 0x15 and 0x2A are 010101 and 101010, so every one of the six low bits differs
            // between the reset point and the current record.
            reset.joy_feature.feature = 0x15;
            var record = SHBuffer.malloc<JiejiAdvance.user_custom_info_record_t>();
            record.joy_feature.feature = 0x2A;
            record.map_key.key[0] = (uint)KeyMap.KeyMap_B;
            JiejiAdvance.Instance.record_Jieji_Reset = reset;
            JiejiAdvance.Instance.record_Jieji = record;

            // Only the stick features come back from the reset point; the B written into key 0 of
            // the current record must stay.
            GamepadManager.reset(MenuType.MenuType_Sticks);

            Assert.Equal(0x15u, JiejiAdvance.Instance.record_Jieji.joy_feature.feature);
            Assert.Equal((uint)KeyMap.KeyMap_B, JiejiAdvance.Instance.record_Jieji.map_key.key[0]);
        }

        [Fact]
        public void UltimateProfileCreatedThenDeletedIsEmptyAgainAndTheOthersStay()
        {
            PIDVID.current_PID = PIDVID.UltimateWired_PID;
            UltimateWiredAdvance.Instance.ultimatewired_record = Ultimate(KeyMap.KeyMap_B, KeyMap.KeyMap_B, KeyMap.KeyMap_B, 40);
            // Profile 2 (slot 1) starts out not created, while profiles 1 and 3 are enabled.
            UltimateWiredAdvance.Instance.ultimatewired_record.record2.flag = 0;
            S_KeyMappings.KeyMappings = BasicAdvanceUI.getS_Mappings(SHBuffer.malloc<BasicAdvance.mode_map_key_record_t>());

            // PlatformController.create2_click
            UltimateWiredAdvance.setCurslot(1);
            // Creating profile 2 means selecting its slot and setting that slot's flag.
            UltimateWiredAdvance.setFlag(1, BasicAdvanceUI.flag_enable);
            Assert.Equal(BasicAdvanceUI.flag_enable, UltimateWiredAdvance.getFlag(UltimateWiredAdvance.getCurslot()));

            // A stick value set on the new profile, so the delete must also clear the tab.
            S_Sticks.leftStart_value = 40;

            // PlatformController.delete2_click
            UltimateWiredAdvance.deleteCurslot(1);

            Assert.Equal(0, UltimateWiredAdvance.getFlag(1));
            Assert.Equal((uint)KeyMap.KeyMap_A, Slot(1).map_key.mode.key[0]);
            Assert.Equal(0, Slot(1).joystick.range[0].start_value);
            Assert.Equal(0, S_Sticks.leftStart_value);
            Assert.Equal(BasicAdvanceUI.flag_enable, UltimateWiredAdvance.getFlag(2));
            Assert.Equal(40, Slot(2).joystick.range[0].start_value);
        }
    }
}
