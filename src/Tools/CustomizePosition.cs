/*
 * Builds preset lists of Mapping records for several controller layouts. Each record holds a path
 * of up to five screen points, the point where a key button sits, a source KeyMap, a target KeyMap
 * and the side the path leads toward. Each public get method starts with an empty list and appends
 * one block of entries when DeviceTypeHelper.isPC() is true. It appends another block when
 * DeviceTypeHelper.IsXbox() is true, then returns the list. Every entry goes through addMapping,
 * which only wraps its arguments in a Mapping and appends it, so list order equals call order.
 * Unused path slots are passed as (0,0), which is exactly the case isPointEmpty reports as empty.
 */
using UWPAdvance.Mode;
using Windows.Foundation;

namespace UWPAdvance.Tools
{
    using Mapping = UWPAdvance.Mode.Mapping;
    /// <summary>
    /// Holds no fields; every member is static and works only on its arguments and on lists it
    /// creates itself, so calls share no state and can be made in any order.
    /// </summary>
    public static class CustomizePosition
    {
        /// <summary>
        /// Returns 19 entries per device block, covering triggers, bumpers, d-pad, face buttons,
        /// P1/P2, stick clicks, Select, Start and Share. Left-side controls lead out to x 168 on PC
        /// or 164 on Xbox, right-side ones to x 913 or 771, and Top/Bottom ones run vertically at a
        /// fixed x.
        /// </summary>
        public static System.Collections.Generic.List<Mapping> getXboxWired()
        {
            var lists = new System.Collections.Generic.List<Mapping>();
            // yMargin is subtracted from each PC Y value written here, shifting the whole PC block
            // up by 121; for example 271 - 121 gives 150 and 176 - 121 gives 55. The Xbox block of
            // this method does not use it and writes its Y values as final numbers.
            var yMargin = 121;
            // Checked separately from IsXbox below rather than as else-if. If neither check is
            // true the method returns an empty list; if both were true the list would hold the PC
            // entries followed by the Xbox entries.
            if (DeviceTypeHelper.isPC())
            {
                // Arguments are point1 to point5, the key button point, type, mapping and
                // direction. Here the path is (415,150) → (332,55) → (168,55); point4 and point5
                // are (0,0), which isPointEmpty treats as empty. The key button point repeats the
                // last non-empty point, (168,55), and the path moving left from x 415 to 168
                // matches MappingButtonDirection_Left.
                addMapping(lists, new Point(415, 271 - yMargin), new Point(332, 176 - yMargin), new Point(168, 176 - yMargin), new Point(0, 0), new Point(0, 0), new Point(168, 176 - yMargin), KeyMap.KeyMap_L2, KeyMap.KeyMap_L2, MappingButtonDirection.MappingButtonDirection_Left);
                addMapping(lists, new Point(349, 278 - yMargin), new Point(308, 234 - yMargin), new Point(168, 234 - yMargin), new Point(0, 0), new Point(0, 0), new Point(168, 234 - yMargin), KeyMap.KeyMap_L1, KeyMap.KeyMap_L1, MappingButtonDirection.MappingButtonDirection_Left);
                addMapping(lists, new Point(375, 329 - yMargin), new Point(341, 292 - yMargin), new Point(168, 292 - yMargin), new Point(0, 0), new Point(0, 0), new Point(168, 292 - yMargin), KeyMap.KeyMap_Up, KeyMap.KeyMap_Up, MappingButtonDirection.MappingButtonDirection_Left);
                addMapping(lists, new Point(337, 365 - yMargin), new Point(323, 350 - yMargin), new Point(168, 350 - yMargin), new Point(0, 0), new Point(0, 0), new Point(168, 350 - yMargin), KeyMap.KeyMap_Left, KeyMap.KeyMap_Left, MappingButtonDirection.MappingButtonDirection_Left);
                // This entry uses four points instead of three: (403,244) → (377,244) → (336,287)
                // → (168,287). The key button point again equals the last non-empty one, here
                // point4.
                addMapping(lists, new Point(403, 365 - yMargin), new Point(377, 365 - yMargin), new Point(336, 408 - yMargin), new Point(168, 408 - yMargin), new Point(0, 0), new Point(168, 408 - yMargin), KeyMap.KeyMap_Right, KeyMap.KeyMap_Right, MappingButtonDirection.MappingButtonDirection_Left);
                addMapping(lists, new Point(375, 399 - yMargin), new Point(315, 466 - yMargin), new Point(168, 466 - yMargin), new Point(0, 0), new Point(0, 0), new Point(168, 466 - yMargin), KeyMap.KeyMap_Down, KeyMap.KeyMap_Down, MappingButtonDirection.MappingButtonDirection_Left);
                // type and mapping differ here: type is KeyMap_Share while mapping is KeyMap_N,
                // whereas most other entries pass the same KeyMap twice.
                addMapping(lists, new Point(375, 469 - yMargin), new Point(326, 524 - yMargin), new Point(168, 524 - yMargin), new Point(0, 0), new Point(0, 0), new Point(168, 524 - yMargin), KeyMap.KeyMap_Share, KeyMap.KeyMap_N, MappingButtonDirection.MappingButtonDirection_Left);
                addMapping(lists, new Point(664, 271 - yMargin), new Point(747, 176 - yMargin), new Point(913, 176 - yMargin), new Point(0, 0), new Point(0, 0), new Point(913, 176 - yMargin), KeyMap.KeyMap_R2, KeyMap.KeyMap_R2, MappingButtonDirection.MappingButtonDirection_Right);
                addMapping(lists, new Point(730, 278 - yMargin), new Point(770, 234 - yMargin), new Point(913, 234 - yMargin), new Point(0, 0), new Point(0, 0), new Point(913, 234 - yMargin), KeyMap.KeyMap_R1, KeyMap.KeyMap_R1, MappingButtonDirection.MappingButtonDirection_Right);
                addMapping(lists, new Point(719, 327 - yMargin), new Point(752, 292 - yMargin), new Point(913, 292 - yMargin), new Point(0, 0), new Point(0, 0), new Point(913, 292 - yMargin), KeyMap.KeyMap_Y, KeyMap.KeyMap_Y, MappingButtonDirection.MappingButtonDirection_Right);
                addMapping(lists, new Point(675, 366 - yMargin), new Point(701, 366 - yMargin), new Point(740, 408 - yMargin), new Point(913, 408 - yMargin), new Point(0, 0), new Point(913, 408 - yMargin), KeyMap.KeyMap_X, KeyMap.KeyMap_X, MappingButtonDirection.MappingButtonDirection_Right);
                addMapping(lists, new Point(763, 366 - yMargin), new Point(777, 350 - yMargin), new Point(913, 350 - yMargin), new Point(0, 0), new Point(0, 0), new Point(913, 350 - yMargin), KeyMap.KeyMap_B, KeyMap.KeyMap_B, MappingButtonDirection.MappingButtonDirection_Right);
                addMapping(lists, new Point(712, 418 - yMargin), new Point(757, 466 - yMargin), new Point(913, 466 - yMargin), new Point(0, 0), new Point(0, 0), new Point(913, 466 - yMargin), KeyMap.KeyMap_A, KeyMap.KeyMap_A, MappingButtonDirection.MappingButtonDirection_Right);
                // Top entries run upward: Y falls from 279 - 121 = 158 to 257 - 121 = 136 at a
                // fixed x of 459. P2 and P1 also get KeyMap_N as their mapping.
                addMapping(lists, new Point(459, 279 - yMargin), new Point(459, 257 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(459, 257 - yMargin), KeyMap.KeyMap_P2, KeyMap.KeyMap_N, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(622, 279 - yMargin), new Point(622, 257 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(622, 257 - yMargin), KeyMap.KeyMap_P1, KeyMap.KeyMap_N, MappingButtonDirection.MappingButtonDirection_Top);
                // Bottom entries run downward: Y rises from 444 - 121 = 323 to 526 - 121 = 405 at
                // x 459.
                addMapping(lists, new Point(459, 444 - yMargin), new Point(459, 526 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(459, 526 - yMargin), KeyMap.KeyMap_L3, KeyMap.KeyMap_L3, MappingButtonDirection.MappingButtonDirection_Bottom);
                addMapping(lists, new Point(622, 444 - yMargin), new Point(622, 526 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(622, 526 - yMargin), KeyMap.KeyMap_R3, KeyMap.KeyMap_R3, MappingButtonDirection.MappingButtonDirection_Bottom);
                addMapping(lists, new Point(503, 348 - yMargin), new Point(505, 257 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(505, 257 - yMargin), KeyMap.KeyMap_Select, KeyMap.KeyMap_Select, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(579, 348 - yMargin), new Point(579, 257 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(579, 257 - yMargin), KeyMap.KeyMap_Start, KeyMap.KeyMap_Start, MappingButtonDirection.MappingButtonDirection_Top);
            }

            // Xbox block with the same 19 controls in the same order, with the same directions and
            // KeyMaps as the PC block, but smaller coordinates written directly.
            if (DeviceTypeHelper.IsXbox())
            {
                // Paths on this block end at x 164 on the left instead of the PC block's 168; L2
                // runs (406,104) → (325,38) → (164,38).
                addMapping(lists, new Point(406, 104), new Point(325, 38), new Point(164, 38), new Point(0, 0), new Point(0, 0), new Point(164, 38), KeyMap.KeyMap_L2, KeyMap.KeyMap_L2, MappingButtonDirection.MappingButtonDirection_Left);
                addMapping(lists, new Point(341, 109), new Point(301, 78), new Point(164, 78), new Point(0, 0), new Point(0, 0), new Point(164, 78), KeyMap.KeyMap_L1, KeyMap.KeyMap_L1, MappingButtonDirection.MappingButtonDirection_Left);
                addMapping(lists, new Point(367, 144), new Point(333, 119), new Point(164, 119), new Point(0, 0), new Point(0, 0), new Point(164, 119), KeyMap.KeyMap_Up, KeyMap.KeyMap_Up, MappingButtonDirection.MappingButtonDirection_Left);
                addMapping(lists, new Point(340, 170), new Point(326, 159), new Point(164, 159), new Point(0, 0), new Point(0, 0), new Point(164, 159), KeyMap.KeyMap_Left, KeyMap.KeyMap_Left, MappingButtonDirection.MappingButtonDirection_Left);
                // Four points, matching the shape of the PC Right entry: (394,169) → (369,169) →
                // (329,199) → (164,199).
                addMapping(lists, new Point(394, 169), new Point(369, 169), new Point(329, 199), new Point(164, 199), new Point(0, 0), new Point(164, 199), KeyMap.KeyMap_Right, KeyMap.KeyMap_Right, MappingButtonDirection.MappingButtonDirection_Left);
                addMapping(lists, new Point(367, 193), new Point(308, 240), new Point(164, 236), new Point(0, 0), new Point(0, 0), new Point(164, 236), KeyMap.KeyMap_Down, KeyMap.KeyMap_Down, MappingButtonDirection.MappingButtonDirection_Left);
                // Share again gets KeyMap_N as its mapping, as in the PC block.
                addMapping(lists, new Point(367, 242), new Point(319, 280), new Point(164, 280), new Point(0, 0), new Point(0, 0), new Point(164, 280), KeyMap.KeyMap_Share, KeyMap.KeyMap_N, MappingButtonDirection.MappingButtonDirection_Left);
                addMapping(lists, new Point(561, 105), new Point(631, 38), new Point(771, 38), new Point(0, 0), new Point(0, 0), new Point(771, 38), KeyMap.KeyMap_R2, KeyMap.KeyMap_R2, MappingButtonDirection.MappingButtonDirection_Right);
                addMapping(lists, new Point(616, 109), new Point(650, 78), new Point(771, 78), new Point(0, 0), new Point(0, 0), new Point(771, 78), KeyMap.KeyMap_R1, KeyMap.KeyMap_R1, MappingButtonDirection.MappingButtonDirection_Right);
                addMapping(lists, new Point(607, 143), new Point(635, 119), new Point(771, 119), new Point(0, 0), new Point(0, 0), new Point(771, 119), KeyMap.KeyMap_Y, KeyMap.KeyMap_Y, MappingButtonDirection.MappingButtonDirection_Right);
                addMapping(lists, new Point(570, 170), new Point(592, 170), new Point(625, 199), new Point(771, 199), new Point(0, 0), new Point(771, 199), KeyMap.KeyMap_X, KeyMap.KeyMap_X, MappingButtonDirection.MappingButtonDirection_Right);
                addMapping(lists, new Point(634, 170), new Point(646, 159), new Point(771, 159), new Point(0, 0), new Point(0, 0), new Point(771, 159), KeyMap.KeyMap_B, KeyMap.KeyMap_B, MappingButtonDirection.MappingButtonDirection_Right);
                addMapping(lists, new Point(601, 206), new Point(639, 240), new Point(771, 240), new Point(0, 0), new Point(0, 0), new Point(771, 240), KeyMap.KeyMap_A, KeyMap.KeyMap_A, MappingButtonDirection.MappingButtonDirection_Right);
                // Top entry: Y falls from 107 to 94 at x 424; P2 and P1 map to KeyMap_N here too.
                addMapping(lists, new Point(424, 107), new Point(424, 94), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(424, 94), KeyMap.KeyMap_P2, KeyMap.KeyMap_N, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(537, 107), new Point(537, 94), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(537, 94), KeyMap.KeyMap_P1, KeyMap.KeyMap_N, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(424, 224), new Point(424, 281), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(424, 281), KeyMap.KeyMap_L3, KeyMap.KeyMap_L3, MappingButtonDirection.MappingButtonDirection_Bottom);
                addMapping(lists, new Point(537, 224), new Point(537, 281), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(537, 281), KeyMap.KeyMap_R3, KeyMap.KeyMap_R3, MappingButtonDirection.MappingButtonDirection_Bottom);
                addMapping(lists, new Point(454, 158), new Point(454, 94), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(454, 94), KeyMap.KeyMap_Select, KeyMap.KeyMap_Select, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(506, 158), new Point(506, 94), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(506, 94), KeyMap.KeyMap_Start, KeyMap.KeyMap_Start, MappingButtonDirection.MappingButtonDirection_Top);
            }

            // The list is created on each call, so a caller can change it without affecting what
            // later calls return.
            return lists;
        }

        /// <summary>
        /// Returns 11 entries per device block: L2, L1, Share, R2, R1, Y, X, B, A, L3 and R3, with
        /// no d-pad, P1/P2, Select or Start. Most paths are one straight segment of two points;
        /// only L3 uses three.
        /// </summary>
        public static System.Collections.Generic.List<Mapping> getJieJi()
        {
            var lists = new System.Collections.Generic.List<Mapping>();
            // Both device blocks of this method subtract yMargin, unlike getXboxWired, whose Xbox
            // block does not.
            var yMargin = 121;
            if (DeviceTypeHelper.isPC())
            {
                // Two-point vertical path (703,309) → (703,463); Y grows, so the direction is
                // Bottom.
                addMapping(lists, new Point(703, 430 - yMargin), new Point(703, 584 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(703, 584 - yMargin), KeyMap.KeyMap_L2, KeyMap.KeyMap_L2, MappingButtonDirection.MappingButtonDirection_Bottom);
                // Horizontal path to the right at a fixed Y: (714,246) → (903,246).
                addMapping(lists, new Point(714, 367 - yMargin), new Point(903, 367 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(903, 367 - yMargin), KeyMap.KeyMap_L1, KeyMap.KeyMap_L1, MappingButtonDirection.MappingButtonDirection_Right);

                // Share is mapped to KeyMap_Swap in this layout, not KeyMap_N as in getXboxWired
                // and getUltimateWired.
                addMapping(lists, new Point(390, 266 - yMargin), new Point(390, 224 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(390, 224 - yMargin), KeyMap.KeyMap_Share, KeyMap.KeyMap_Swap, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(643, 430 - yMargin), new Point(643, 584 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(643, 584 - yMargin), KeyMap.KeyMap_R2, KeyMap.KeyMap_R2, MappingButtonDirection.MappingButtonDirection_Bottom);
                addMapping(lists, new Point(655, 368 - yMargin), new Point(655, 224 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(655, 224 - yMargin), KeyMap.KeyMap_R1, KeyMap.KeyMap_R1, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(595, 368 - yMargin), new Point(595, 224 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(595, 224 - yMargin), KeyMap.KeyMap_Y, KeyMap.KeyMap_Y, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(541, 390 - yMargin), new Point(541, 224 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(541, 224 - yMargin), KeyMap.KeyMap_X, KeyMap.KeyMap_X, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(584, 430 - yMargin), new Point(584, 584 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(584, 584 - yMargin), KeyMap.KeyMap_B, KeyMap.KeyMap_B, MappingButtonDirection.MappingButtonDirection_Bottom);
                addMapping(lists, new Point(530, 452 - yMargin), new Point(530, 584 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(530, 584 - yMargin), KeyMap.KeyMap_A, KeyMap.KeyMap_A, MappingButtonDirection.MappingButtonDirection_Bottom);
                // L3 is the one three-point path here: (681,168) → (758,92) → (901,92), ending on
                // the right.
                addMapping(lists, new Point(681, 289 - yMargin), new Point(758, 213 - yMargin), new Point(901, 213 - yMargin), new Point(0, 0), new Point(0, 0), new Point(901, 213 - yMargin), KeyMap.KeyMap_L3, KeyMap.KeyMap_L3, MappingButtonDirection.MappingButtonDirection_Right);
                addMapping(lists, new Point(738, 290 - yMargin), new Point(902, 290 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(902, 290 - yMargin), KeyMap.KeyMap_R3, KeyMap.KeyMap_R3, MappingButtonDirection.MappingButtonDirection_Right);
            }

            // Xbox block with the same 11 controls, order, directions and KeyMaps as the PC block,
            // with smaller coordinates also offset by yMargin; L2 becomes (599,217) → (599,339).
            if (DeviceTypeHelper.IsXbox())
            {
                addMapping(lists, new Point(599, 338 - yMargin), new Point(599, 460 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(599, 460 - yMargin), KeyMap.KeyMap_L2, KeyMap.KeyMap_L2, MappingButtonDirection.MappingButtonDirection_Bottom);
                addMapping(lists, new Point(613, 287 - yMargin), new Point(800, 287 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(800, 287 - yMargin), KeyMap.KeyMap_L1, KeyMap.KeyMap_L1, MappingButtonDirection.MappingButtonDirection_Right);

                // Share maps to KeyMap_Swap here as well, running Top from (371,96) to (371,49).
                addMapping(lists, new Point(371, 217 - yMargin), new Point(371, 170 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(371, 170 - yMargin), KeyMap.KeyMap_Share, KeyMap.KeyMap_Swap, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(556, 338 - yMargin), new Point(556, 460 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(556, 460 - yMargin), KeyMap.KeyMap_R2, KeyMap.KeyMap_R2, MappingButtonDirection.MappingButtonDirection_Bottom);
                addMapping(lists, new Point(565, 285 - yMargin), new Point(565, 170 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(565, 170 - yMargin), KeyMap.KeyMap_R1, KeyMap.KeyMap_R1, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(520, 285 - yMargin), new Point(520, 170 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(520, 170 - yMargin), KeyMap.KeyMap_Y, KeyMap.KeyMap_Y, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(481, 300 - yMargin), new Point(481, 170 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(481, 170 - yMargin), KeyMap.KeyMap_X, KeyMap.KeyMap_X, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(513, 338 - yMargin), new Point(513, 460 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(513, 460 - yMargin), KeyMap.KeyMap_B, KeyMap.KeyMap_B, MappingButtonDirection.MappingButtonDirection_Bottom);
                addMapping(lists, new Point(473, 355 - yMargin), new Point(473, 460 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(473, 460 - yMargin), KeyMap.KeyMap_A, KeyMap.KeyMap_A, MappingButtonDirection.MappingButtonDirection_Bottom);
                // Three-point L3 path: (583,109) → (643,49) → (800,49).
                addMapping(lists, new Point(583, 230 - yMargin), new Point(643, 170 - yMargin), new Point(800, 170 - yMargin), new Point(0, 0), new Point(0, 0), new Point(800, 170 - yMargin), KeyMap.KeyMap_L3, KeyMap.KeyMap_L3, MappingButtonDirection.MappingButtonDirection_Right);
                addMapping(lists, new Point(625, 230 - yMargin), new Point(800, 230 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(800, 230 - yMargin), KeyMap.KeyMap_R3, KeyMap.KeyMap_R3, MappingButtonDirection.MappingButtonDirection_Right);
            }

            // Holds 11, 22 or 0 entries depending on which device checks were true.
            return lists;

        }

        /// <summary>
        /// Returns the getJieJi entries without Share, L3 and R3: 8 entries per device block. Each
        /// remaining coordinate, direction and KeyMap matches getJieJi's and keeps the same order.
        /// </summary>
        public static System.Collections.Generic.List<Mapping> getJieJi1()
        {
            var lists = new System.Collections.Generic.List<Mapping>();
            var yMargin = 121;
            // All eight PC entries are straight two-point paths offset by yMargin, and each passes
            // the same KeyMap as both type and mapping.
            if (DeviceTypeHelper.isPC())
            {
                addMapping(lists, new Point(703, 430 - yMargin), new Point(703, 584 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(703, 584 - yMargin), KeyMap.KeyMap_L2, KeyMap.KeyMap_L2, MappingButtonDirection.MappingButtonDirection_Bottom);
                addMapping(lists, new Point(714, 367 - yMargin), new Point(903, 367 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(903, 367 - yMargin), KeyMap.KeyMap_L1, KeyMap.KeyMap_L1, MappingButtonDirection.MappingButtonDirection_Right);

                addMapping(lists, new Point(643, 430 - yMargin), new Point(643, 584 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(643, 584 - yMargin), KeyMap.KeyMap_R2, KeyMap.KeyMap_R2, MappingButtonDirection.MappingButtonDirection_Bottom);
                addMapping(lists, new Point(655, 368 - yMargin), new Point(655, 224 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(655, 224 - yMargin), KeyMap.KeyMap_R1, KeyMap.KeyMap_R1, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(595, 368 - yMargin), new Point(595, 224 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(595, 224 - yMargin), KeyMap.KeyMap_Y, KeyMap.KeyMap_Y, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(541, 390 - yMargin), new Point(541, 224 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(541, 224 - yMargin), KeyMap.KeyMap_X, KeyMap.KeyMap_X, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(584, 430 - yMargin), new Point(584, 584 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(584, 584 - yMargin), KeyMap.KeyMap_B, KeyMap.KeyMap_B, MappingButtonDirection.MappingButtonDirection_Bottom);
                addMapping(lists, new Point(530, 452 - yMargin), new Point(530, 584 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(530, 584 - yMargin), KeyMap.KeyMap_A, KeyMap.KeyMap_A, MappingButtonDirection.MappingButtonDirection_Bottom);

            }

            // The Xbox block repeats the corresponding eight entries of getJieJi's Xbox block
            // unchanged.
            if (DeviceTypeHelper.IsXbox())
            {
                addMapping(lists, new Point(599, 338 - yMargin), new Point(599, 460 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(599, 460 - yMargin), KeyMap.KeyMap_L2, KeyMap.KeyMap_L2, MappingButtonDirection.MappingButtonDirection_Bottom);
                addMapping(lists, new Point(613, 287 - yMargin), new Point(800, 287 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(800, 287 - yMargin), KeyMap.KeyMap_L1, KeyMap.KeyMap_L1, MappingButtonDirection.MappingButtonDirection_Right);

                addMapping(lists, new Point(556, 338 - yMargin), new Point(556, 460 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(556, 460 - yMargin), KeyMap.KeyMap_R2, KeyMap.KeyMap_R2, MappingButtonDirection.MappingButtonDirection_Bottom);
                addMapping(lists, new Point(565, 285 - yMargin), new Point(565, 170 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(565, 170 - yMargin), KeyMap.KeyMap_R1, KeyMap.KeyMap_R1, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(520, 285 - yMargin), new Point(520, 170 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(520, 170 - yMargin), KeyMap.KeyMap_Y, KeyMap.KeyMap_Y, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(481, 300 - yMargin), new Point(481, 170 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(481, 170 - yMargin), KeyMap.KeyMap_X, KeyMap.KeyMap_X, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(513, 338 - yMargin), new Point(513, 460 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(513, 460 - yMargin), KeyMap.KeyMap_B, KeyMap.KeyMap_B, MappingButtonDirection.MappingButtonDirection_Bottom);
                addMapping(lists, new Point(473, 355 - yMargin), new Point(473, 460 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(473, 460 - yMargin), KeyMap.KeyMap_A, KeyMap.KeyMap_A, MappingButtonDirection.MappingButtonDirection_Bottom);

            }

            // Holds 8, 16 or 0 entries depending on which device checks were true.
            return lists;

        }

        /// <summary>
        /// Returns 19 entries per device block covering the same controls as getXboxWired, with
        /// different coordinates and some different directions: Share runs Top, Select and L3 run
        /// Left, and R3 runs Right. Both blocks subtract yMargin.
        /// </summary>
        public static System.Collections.Generic.List<Mapping> getUltimateWired()
        {
            var lists = new System.Collections.Generic.List<Mapping>();
            var yMargin = 121;
            if (DeviceTypeHelper.isPC())
            {
                // L2 runs (391,124) → (333,55) → (168,55), to the same left edge as getXboxWired's
                // PC block.
                addMapping(lists, new Point(391, 245 - yMargin), new Point(333, 176 - yMargin), new Point(168, 176 - yMargin), new Point(0, 0), new Point(0, 0), new Point(168, 176 - yMargin), KeyMap.KeyMap_L2, KeyMap.KeyMap_L2, MappingButtonDirection.MappingButtonDirection_Left);
                addMapping(lists, new Point(337, 264 - yMargin), new Point(309, 234 - yMargin), new Point(168, 234 - yMargin), new Point(0, 0), new Point(0, 0), new Point(168, 234 - yMargin), KeyMap.KeyMap_L1, KeyMap.KeyMap_L1, MappingButtonDirection.MappingButtonDirection_Left);
                // Up uses only two points, a straight segment left: (463,295) → (168,295).
                addMapping(lists, new Point(463, 416 - yMargin), new Point(168, 416 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(168, 416 - yMargin), KeyMap.KeyMap_Up, KeyMap.KeyMap_Up, MappingButtonDirection.MappingButtonDirection_Left);
                addMapping(lists, new Point(435, 445 - yMargin), new Point(410, 473 - yMargin), new Point(168, 473 - yMargin), new Point(0, 0), new Point(0, 0), new Point(168, 473 - yMargin), KeyMap.KeyMap_Left, KeyMap.KeyMap_Left, MappingButtonDirection.MappingButtonDirection_Left);
                // Right uses four points: (493,324) → (463,324) → (388,407) → (168,407).
                addMapping(lists, new Point(493, 445 - yMargin), new Point(463, 445 - yMargin), new Point(388, 528 - yMargin), new Point(168, 528 - yMargin), new Point(0, 0), new Point(168, 528 - yMargin), KeyMap.KeyMap_Right, KeyMap.KeyMap_Right, MappingButtonDirection.MappingButtonDirection_Left);
                addMapping(lists, new Point(462, 475 - yMargin), new Point(365, 584 - yMargin), new Point(168, 584 - yMargin), new Point(0, 0), new Point(0, 0), new Point(168, 584 - yMargin), KeyMap.KeyMap_Down, KeyMap.KeyMap_Down, MappingButtonDirection.MappingButtonDirection_Left);

                // Share runs Top, (529,228) → (493,188) → (493,55), still mapped to KeyMap_N.
                addMapping(lists, new Point(529, 349 - yMargin), new Point(493, 309 - yMargin), new Point(493, 176 - yMargin), new Point(0, 0), new Point(0, 0), new Point(493, 176 - yMargin), KeyMap.KeyMap_Share, KeyMap.KeyMap_N, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(677, 247 - yMargin), new Point(738, 177 - yMargin), new Point(906, 177 - yMargin), new Point(0, 0), new Point(0, 0), new Point(906, 177 - yMargin), KeyMap.KeyMap_R2, KeyMap.KeyMap_R2, MappingButtonDirection.MappingButtonDirection_Right);
                addMapping(lists, new Point(738, 261 - yMargin), new Point(762, 234 - yMargin), new Point(906, 234 - yMargin), new Point(0, 0), new Point(0, 0), new Point(906, 234 - yMargin), KeyMap.KeyMap_R1, KeyMap.KeyMap_R1, MappingButtonDirection.MappingButtonDirection_Right);
                addMapping(lists, new Point(718, 316 - yMargin), new Point(739, 293 - yMargin), new Point(906, 293 - yMargin), new Point(0, 0), new Point(0, 0), new Point(906, 293 - yMargin), KeyMap.KeyMap_Y, KeyMap.KeyMap_Y, MappingButtonDirection.MappingButtonDirection_Right);
                addMapping(lists, new Point(677, 359 - yMargin), new Point(696, 359 - yMargin), new Point(742, 408 - yMargin), new Point(906, 408 - yMargin), new Point(0, 0), new Point(906, 408 - yMargin), KeyMap.KeyMap_X, KeyMap.KeyMap_X, MappingButtonDirection.MappingButtonDirection_Right);
                addMapping(lists, new Point(757, 357 - yMargin), new Point(762, 350 - yMargin), new Point(906, 350 - yMargin), new Point(0, 0), new Point(0, 0), new Point(906, 350 - yMargin), KeyMap.KeyMap_B, KeyMap.KeyMap_B, MappingButtonDirection.MappingButtonDirection_Right);
                addMapping(lists, new Point(705, 411 - yMargin), new Point(757, 466 - yMargin), new Point(906, 466 - yMargin), new Point(0, 0), new Point(0, 0), new Point(906, 466 - yMargin), KeyMap.KeyMap_A, KeyMap.KeyMap_A, MappingButtonDirection.MappingButtonDirection_Right);
                addMapping(lists, new Point(459, 279 - yMargin), new Point(459, 176 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(459, 176 - yMargin), KeyMap.KeyMap_P2, KeyMap.KeyMap_N, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(622, 279 - yMargin), new Point(622, 176 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(622, 176 - yMargin), KeyMap.KeyMap_P1, KeyMap.KeyMap_N, MappingButtonDirection.MappingButtonDirection_Top);
                // L3 is a two-point path to the left: (376,238) → (168,238).
                addMapping(lists, new Point(376, 359 - yMargin), new Point(168, 359 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(168, 359 - yMargin), KeyMap.KeyMap_L3, KeyMap.KeyMap_L3, MappingButtonDirection.MappingButtonDirection_Left);
                addMapping(lists, new Point(612, 448 - yMargin), new Point(680, 523 - yMargin), new Point(906, 523 - yMargin), new Point(0, 0), new Point(0, 0), new Point(906, 523 - yMargin), KeyMap.KeyMap_R3, KeyMap.KeyMap_R3, MappingButtonDirection.MappingButtonDirection_Right);
                // Select runs left in three points: (486,226) → (449,182) → (168,182).
                addMapping(lists, new Point(486, 347 - yMargin), new Point(449, 303 - yMargin), new Point(168, 303 - yMargin), new Point(0, 0), new Point(0, 0), new Point(168, 303 - yMargin), KeyMap.KeyMap_Select, KeyMap.KeyMap_Select, MappingButtonDirection.MappingButtonDirection_Left);
                addMapping(lists, new Point(580, 341 - yMargin), new Point(580, 176 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(580, 176 - yMargin), KeyMap.KeyMap_Start, KeyMap.KeyMap_Start, MappingButtonDirection.MappingButtonDirection_Top);
            }

            // Xbox block with the same 19 controls, left edge at x 164 and right edge at x 771,
            // offset by yMargin. B is added before X here, while the PC block adds X before B, so
            // the two lists differ in order at that spot.
            if (DeviceTypeHelper.IsXbox())
            {
                addMapping(lists, new Point(380, 204 - yMargin), new Point(337, 163 - yMargin), new Point(164, 163 - yMargin), new Point(0, 0), new Point(0, 0), new Point(164, 163 - yMargin), KeyMap.KeyMap_L2, KeyMap.KeyMap_L2, MappingButtonDirection.MappingButtonDirection_Left);
                addMapping(lists, new Point(340, 217 - yMargin), new Point(324, 203 - yMargin), new Point(164, 203 - yMargin), new Point(0, 0), new Point(0, 0), new Point(164, 203 - yMargin), KeyMap.KeyMap_L1, KeyMap.KeyMap_L1, MappingButtonDirection.MappingButtonDirection_Left);
                // Up is a two-point path: (426,202) → (164,202).
                addMapping(lists, new Point(426, 323 - yMargin), new Point(164, 323 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(164, 323 - yMargin), KeyMap.KeyMap_Up, KeyMap.KeyMap_Up, MappingButtonDirection.MappingButtonDirection_Left);
                addMapping(lists, new Point(405, 345 - yMargin), new Point(387, 363 - yMargin), new Point(164, 363 - yMargin), new Point(0, 0), new Point(0, 0), new Point(164, 363 - yMargin), KeyMap.KeyMap_Left, KeyMap.KeyMap_Left, MappingButtonDirection.MappingButtonDirection_Left);
                addMapping(lists, new Point(447, 345 - yMargin), new Point(426, 345 - yMargin), new Point(368, 403 - yMargin), new Point(164, 403 - yMargin), new Point(0, 0), new Point(164, 403 - yMargin), KeyMap.KeyMap_Right, KeyMap.KeyMap_Right, MappingButtonDirection.MappingButtonDirection_Left);
                addMapping(lists, new Point(426, 367 - yMargin), new Point(350, 443 - yMargin), new Point(164, 443 - yMargin), new Point(0, 0), new Point(0, 0), new Point(164, 443 - yMargin), KeyMap.KeyMap_Down, KeyMap.KeyMap_Down, MappingButtonDirection.MappingButtonDirection_Left);

                // Share runs Top, (473,157) → (457,132) → (457,55), mapped to KeyMap_N.
                addMapping(lists, new Point(473, 278 - yMargin), new Point(457, 253 - yMargin), new Point(457, 176 - yMargin), new Point(0, 0), new Point(0, 0), new Point(457, 176 - yMargin), KeyMap.KeyMap_Share, KeyMap.KeyMap_N, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(580, 204 - yMargin), new Point(621, 163 - yMargin), new Point(771, 163 - yMargin), new Point(0, 0), new Point(0, 0), new Point(771, 163 - yMargin), KeyMap.KeyMap_R2, KeyMap.KeyMap_R2, MappingButtonDirection.MappingButtonDirection_Right);
                addMapping(lists, new Point(620, 217 - yMargin), new Point(634, 203 - yMargin), new Point(771, 203 - yMargin), new Point(0, 0), new Point(0, 0), new Point(771, 203 - yMargin), KeyMap.KeyMap_R1, KeyMap.KeyMap_R1, MappingButtonDirection.MappingButtonDirection_Right);
                addMapping(lists, new Point(603, 250 - yMargin), new Point(610, 243 - yMargin), new Point(771, 243 - yMargin), new Point(0, 0), new Point(0, 0), new Point(771, 243 - yMargin), KeyMap.KeyMap_Y, KeyMap.KeyMap_Y, MappingButtonDirection.MappingButtonDirection_Right);
                // B is a two-point path to the right here: (631,162) → (771,162).
                addMapping(lists, new Point(631, 283 - yMargin), new Point(771, 283 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(771, 283 - yMargin), KeyMap.KeyMap_B, KeyMap.KeyMap_B, MappingButtonDirection.MappingButtonDirection_Right);
                // X uses four points: (576,162) → (598,162) → (638,202) → (771,202).
                addMapping(lists, new Point(576, 283 - yMargin), new Point(598, 283 - yMargin), new Point(638, 323 - yMargin), new Point(771, 323 - yMargin), new Point(0, 0), new Point(771, 323 - yMargin), KeyMap.KeyMap_X, KeyMap.KeyMap_X, MappingButtonDirection.MappingButtonDirection_Right);
                addMapping(lists, new Point(603, 316 - yMargin), new Point(650, 363 - yMargin), new Point(771, 363 - yMargin), new Point(0, 0), new Point(0, 0), new Point(771, 363 - yMargin), KeyMap.KeyMap_A, KeyMap.KeyMap_A, MappingButtonDirection.MappingButtonDirection_Right);

                addMapping(lists, new Point(420, 225 - yMargin), new Point(420, 176 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(420, 176 - yMargin), KeyMap.KeyMap_P2, KeyMap.KeyMap_N, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(540, 225 - yMargin), new Point(540, 176 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(540, 176 - yMargin), KeyMap.KeyMap_P1, KeyMap.KeyMap_N, MappingButtonDirection.MappingButtonDirection_Top);
                addMapping(lists, new Point(365, 283 - yMargin), new Point(164, 283 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(164, 283 - yMargin), KeyMap.KeyMap_L3, KeyMap.KeyMap_L3, MappingButtonDirection.MappingButtonDirection_Left);
                addMapping(lists, new Point(538, 343 - yMargin), new Point(598, 403 - yMargin), new Point(771, 403 - yMargin), new Point(0, 0), new Point(0, 0), new Point(771, 403 - yMargin), KeyMap.KeyMap_R3, KeyMap.KeyMap_R3, MappingButtonDirection.MappingButtonDirection_Right);

                // Select runs left: (443,157) → (409,122) → (164,122).
                addMapping(lists, new Point(443, 278 - yMargin), new Point(409, 243 - yMargin), new Point(164, 243 - yMargin), new Point(0, 0), new Point(0, 0), new Point(164, 243 - yMargin), KeyMap.KeyMap_Select, KeyMap.KeyMap_Select, MappingButtonDirection.MappingButtonDirection_Left);
                addMapping(lists, new Point(510, 273 - yMargin), new Point(510, 176 - yMargin), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(510, 176 - yMargin), KeyMap.KeyMap_Start, KeyMap.KeyMap_Start, MappingButtonDirection.MappingButtonDirection_Top);
            }


            // Holds 19, 38 or 0 entries depending on which device checks were true.
            return lists;

        }

        /// <summary>
        /// Copies each argument into the matching Mapping member through an object initializer and
        /// appends the result. No point is checked or adjusted, so empty slots stay (0,0) and the
        /// key button point is stored exactly as passed. With no access modifier it is private,
        /// reachable only from the get methods above.
        /// </summary>
        static void addMapping(System.Collections.Generic.List<Mapping> lists, Point point1, Point point2, Point point3, Point point4, Point point5, Point KeyButtonPoint, KeyMap type, KeyMap mapping, MappingButtonDirection buttonDirection)
        {
            Mapping model = new Mapping()
            {
                point1 = point1,
                point2 = point2,
                point3 = point3,
                point4 = point4,
                point5 = point5,
                keyButtonPoint = KeyButtonPoint,
                mapping = mapping,
                type = type,
                buttonDirection = buttonDirection
            };

            // Appends at the end, so entries keep the order in which the get methods call this.
            lists.Add(model);
        }

        /// <summary>
        /// Treats a point as absent only when both coordinates are 0. A point with one zero
        /// coordinate, such as (0,55), counts as set, and a real point at the origin is
        /// indistinguishable from an unused slot.
        /// </summary>
        public static bool isPointEmpty(Point point)
        {
            // Point.X and Point.Y are doubles, compared here for exact equality with 0.
            if (point.X == 0 && point.Y == 0)
            {
                return true;
            }
            return false;
        }

    }
}
