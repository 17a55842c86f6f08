/*
 * Checks stick settings through the same path as a sync and a read. Stick ranges and every toggle
 * go through getSticks or getSpecialFeature, are packed to bytes and read back, and each toggle
 * must come back at its own index only. Calibration steps are checked by setting the private step
 * field on a Calibration page created without its constructor and calling RefreshStep through
 * reflection. All public static fields of S_Sticks are snapshot per test instance and written back
 * in Dispose.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UWPAdvance.Advances;
using UWPAdvance.Gamepad;
using UWPAdvance.Sticks;
using UWPAdvance.Tools;
using UWPAdvance.View;
using Xunit;

namespace UWPAdvance.Tests
{
    public class SticksTests : IDisposable
    {
        // S_Sticks 是全局状态：每个测试后还原
        static readonly FieldInfo[] fields = typeof(S_Sticks).GetFields(BindingFlags.Public | BindingFlags.Static);
        /// <summary>
        /// Taken in the instance initializer, so xUnit's new instance per test gives each test its
        /// own snapshot.
        /// </summary>
        readonly object[] saved = fields.Select(f => f.GetValue(null)).ToArray();

        public void Dispose()
        {
            for (int i = 0; i < fields.Length; i++) fields[i].SetValue(null, saved[i]);
        }

        // 同步写出的记录按字节打包后再读回（设备返回的就是这些字节）
        static T Packed<T>(T record) => SHBuffer.copy<T>(SHBuffer.StructToBytes(record), 0);

        [Fact]
        public void StickRangesSyncedAndReadBackKeepTheirValues()
        {
            S_Sticks.leftStart_value = 12;
            S_Sticks.leftEnd_value = 100;
            S_Sticks.rightStart_value = 30;
            S_Sticks.rightEnd_value = 127;

            // Stick state goes to a record (getSticks), is packed to bytes and unpacked, then read
            // back to four values (getS_Sticks).
            int[] back = BasicAdvanceUI.getS_Sticks(Packed(BasicAdvanceUI.getSticks()));

            Assert.Equal(new[] { 12, 100, 30, 127 }, back);
        }

        // 每个开关只置自己的位，读回时落在 XboxWiredAdvanceUI/UltimateWiredAdvanceUI.readSpecialFeature 读的下标
        [Theory]
        [InlineData(nameof(S_Sticks.isLeftX_Flip), 0)]
        [InlineData(nameof(S_Sticks.isLeftY_Flip), 1)]
        [InlineData(nameof(S_Sticks.isRightX_Flip), 2)]
        [InlineData(nameof(S_Sticks.isRightY_Flip), 3)]
        [InlineData(nameof(S_Sticks.isLR_Flip), 4)]
        [InlineData(nameof(S_Sticks.isDpad), 6)]
        [InlineData(nameof(S_Sticks.DeadZone), 9)]
        [InlineData(nameof(S_Sticks.fourdire), 10)]
        public void EachStickToggleSyncedReadsBackAtItsOwnIndexOnly(string toggle, int index)
        {
            // Clears every S_Sticks toggle, and also S_Triggers.isLR_Flip, which is read back into
            // the same array at index 5 (see TriggersTests), so only the toggle under test is set.
            foreach (var f in fields.Where(f => f.FieldType == typeof(bool))) f.SetValue(null, false);
            bool triggers = UWPAdvance.Triggers.S_Triggers.isLR_Flip;
            UWPAdvance.Triggers.S_Triggers.isLR_Flip = false;
            typeof(S_Sticks).GetField(toggle).SetValue(null, true);

            bool[] back = BasicAdvanceUI.getS_SpecialFeature(Packed(BasicAdvanceUI.getSpecialFeature()));
            // Put back before the assert, so a failing assert cannot leave the trigger flag
            // changed.
            UWPAdvance.Triggers.S_Triggers.isLR_Flip = triggers;

            // Expected: true at the toggle's index and false everywhere else.
            Assert.Equal(Enumerable.Range(0, back.Length).Select(i => i == index), back);
        }

        // 校准：左摇杆 1-8、右摇杆 10-17 按 上→右→下→左 顺时针，须推到边缘（半径 127）才进下一步
        [Theory]
        [InlineData(1, 0, -127, 0, 0, 2)]
        [InlineData(1, 0, -110, 0, 0, 1)]
        [InlineData(1, 127, 0, 0, 0, 1)]
        [InlineData(2, 127, 0, 0, 0, 3)]
        [InlineData(3, 0, 127, 0, 0, 4)]
        [InlineData(4, -127, 0, 0, 0, 5)]
        [InlineData(10, 0, -127, 0, 0, 10)]
        [InlineData(10, 0, 0, 0, -127, 11)]
        [InlineData(13, 0, 0, -127, 0, 14)]
        [InlineData(0, 0, -127, 0, -127, 0)]
        public void CalibrationStepsOnlyOnTheStickAndDirectionTheStepAsksFor(int step, int x, int y, int rx, int ry, int expected)
        {
            // 步骤规则不碰 XAML（第 9、18 步除外）；页面本身要 WinRT，所以不跑构造函数
            var page = (Calibration)RuntimeHelpers.GetUninitializedObject(typeof(Calibration));
            // step is private, so it is set and read through reflection.
            FieldInfo stepField = typeof(Calibration).GetField("step", BindingFlags.NonPublic | BindingFlags.Instance);
            stepField.SetValue(page, step);

            typeof(Calibration).GetMethod("RefreshStep", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(page, new object[] { x, y, rx, ry });

            Assert.Equal(expected, stepField.GetValue(page));
        }
    }
}
