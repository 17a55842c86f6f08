/*
 * Checks which level line getMixVolumeLv picks for a pointer X: with lines at 15 + 13N, X = 21 is
 * 6 from lv0 and 7 from lv1, and X = 22 is 7 and 6, so the two cases fall on either side of the
 * midpoint 21.5.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using UWPAdvance.Headset;
using Xunit;

namespace UWPAdvance.Tests
{
    public class HeadsetTests
    {
        // 按下/拖动混音条的 X 坐标取最近的刻度线 lvN（X1 = 15 + 13 * N，见 MixVolume.xaml）
        [Theory]
        [InlineData(21, 0)]
        [InlineData(22, 1)]
        public void MixPointerXPicksTheNearestLevelLine(double x, int lv)
        {
            // No constructor runs here, so the page has none of the state its constructor would
            // set.
            var mix = (MixVolume)RuntimeHelpers.GetUninitializedObject(typeof(MixVolume));
            var getLv = typeof(MixVolume).GetMethod("getMixVolumeLv", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal(lv, (int)getLv.Invoke(mix, new object[] { x }));
        }
    }
}
