/*
 * Holds controller mapping data. Mapping bundles one key's type and mapping with UI elements,
 * S_Mappings is a bare type-to-mapping pair, and S_KeyMappings keeps one static list of those
 * pairs for the whole process. TestInit fills the list with defaults, updateKeyMappings changes
 * entries in place, and TestPrintf writes the list, stick values and vibration values to debug
 * output. The key-setting page reads this list directly to find a key's current mapping.
 */
using System.Collections.Generic;

namespace UWPAdvance.Mode
{
    /// <summary>
    /// Pairs a source key (type) with the key it maps to (mapping), alongside five points, a key
    /// button point, a polyline, a button and an image for its on-screen form.
    /// </summary>
    public sealed class Mapping
    {
        public Windows.Foundation.Point point1;
        public Windows.Foundation.Point point2;
        public Windows.Foundation.Point point3;
        public Windows.Foundation.Point point4;
        public Windows.Foundation.Point point5;
        public Windows.Foundation.Point keyButtonPoint;
        public bool isHighlight;
        /// <summary>
        /// Starts true for each new Mapping, while isHighlight starts false.
        /// </summary>
        public bool isActivity = true;

        public MappingButtonDirection buttonDirection;
        /// <summary>
        /// typeImage and mappingImage are read-only views of type and mapping.
        /// </summary>
        public KeyMap typeImage
        {
            get { return type; }
        }

        public KeyMap mappingImage
        {
            get { return mapping; }
        }

        public KeyMap type;
        public KeyMap mapping;
        public Windows.UI.Xaml.Shapes.Polyline polyline;
        public Windows.UI.Xaml.Controls.Button button;
        public Windows.UI.Xaml.Controls.Image image;
    }

    public static class S_KeyMappings
    {
        /// <summary>
        /// The list is static and nothing here clears it, so its entries last for the process
        /// lifetime and every caller shares the same list.
        /// </summary>
        public static List<S_Mappings> KeyMappings = new List<S_Mappings>();


        /// <summary>
        /// Appends 19 entries: 16 keys map to themselves, while P1, P2 and Share map to KeyMap_N.
        /// The list is not cleared first, so a second call leaves two entries for each type.
        /// </summary>
        public static void TestInit()
        {
            S_Mappings s_Mappings_a = new S_Mappings();
            s_Mappings_a.type = KeyMap.KeyMap_A;
            s_Mappings_a.mapping = KeyMap.KeyMap_A;
            KeyMappings.Add(s_Mappings_a);

            S_Mappings s_Mappings_b = new S_Mappings();
            s_Mappings_b.type = KeyMap.KeyMap_B;
            s_Mappings_b.mapping = KeyMap.KeyMap_B;
            KeyMappings.Add(s_Mappings_b);

            S_Mappings s_Mappings_x = new S_Mappings();
            s_Mappings_x.type = KeyMap.KeyMap_X;
            s_Mappings_x.mapping = KeyMap.KeyMap_X;
            KeyMappings.Add(s_Mappings_x);

            S_Mappings s_Mappings_y = new S_Mappings();
            s_Mappings_y.type = KeyMap.KeyMap_Y;
            s_Mappings_y.mapping = KeyMap.KeyMap_Y;
            KeyMappings.Add(s_Mappings_y);

            S_Mappings s_Mappings_l1 = new S_Mappings();
            s_Mappings_l1.type = KeyMap.KeyMap_L1;
            s_Mappings_l1.mapping = KeyMap.KeyMap_L1;
            KeyMappings.Add(s_Mappings_l1);

            S_Mappings s_Mappings_r1 = new S_Mappings();
            s_Mappings_r1.type = KeyMap.KeyMap_R1;
            s_Mappings_r1.mapping = KeyMap.KeyMap_R1;
            KeyMappings.Add(s_Mappings_r1);

            S_Mappings s_Mappings_l2 = new S_Mappings();
            s_Mappings_l2.type = KeyMap.KeyMap_L2;
            s_Mappings_l2.mapping = KeyMap.KeyMap_L2;
            KeyMappings.Add(s_Mappings_l2);

            S_Mappings s_Mappings_r2 = new S_Mappings();
            s_Mappings_r2.type = KeyMap.KeyMap_R2;
            s_Mappings_r2.mapping = KeyMap.KeyMap_R2;
            KeyMappings.Add(s_Mappings_r2);

            S_Mappings s_Mappings_l3 = new S_Mappings();
            s_Mappings_l3.type = KeyMap.KeyMap_L3;
            s_Mappings_l3.mapping = KeyMap.KeyMap_L3;
            KeyMappings.Add(s_Mappings_l3);

            S_Mappings s_Mappings_r3 = new S_Mappings();
            s_Mappings_r3.type = KeyMap.KeyMap_R3;
            s_Mappings_r3.mapping = KeyMap.KeyMap_R3;
            KeyMappings.Add(s_Mappings_r3);

            S_Mappings s_Mappings_select = new S_Mappings();
            s_Mappings_select.type = KeyMap.KeyMap_Select;
            s_Mappings_select.mapping = KeyMap.KeyMap_Select;
            KeyMappings.Add(s_Mappings_select);

            S_Mappings s_Mappings_start = new S_Mappings();
            s_Mappings_start.type = KeyMap.KeyMap_Start;
            s_Mappings_start.mapping = KeyMap.KeyMap_Start;
            KeyMappings.Add(s_Mappings_start);

            S_Mappings s_Mappings_p1 = new S_Mappings();
            s_Mappings_p1.type = KeyMap.KeyMap_P1;
            s_Mappings_p1.mapping = KeyMap.KeyMap_N;
            KeyMappings.Add(s_Mappings_p1);

            S_Mappings s_Mappings_p2 = new S_Mappings();
            s_Mappings_p2.type = KeyMap.KeyMap_P2;
            s_Mappings_p2.mapping = KeyMap.KeyMap_N;
            KeyMappings.Add(s_Mappings_p2);

            S_Mappings s_Mappings_share = new S_Mappings();
            s_Mappings_share.type = KeyMap.KeyMap_Share;
            s_Mappings_share.mapping = KeyMap.KeyMap_N;
            KeyMappings.Add(s_Mappings_share);

            S_Mappings s_Mappings_up = new S_Mappings();
            s_Mappings_up.type = KeyMap.KeyMap_Up;
            s_Mappings_up.mapping = KeyMap.KeyMap_Up;
            KeyMappings.Add(s_Mappings_up);

            S_Mappings s_Mappings_down = new S_Mappings();
            s_Mappings_down.type = KeyMap.KeyMap_Down;
            s_Mappings_down.mapping = KeyMap.KeyMap_Down;
            KeyMappings.Add(s_Mappings_down);

            S_Mappings s_Mappings_left = new S_Mappings();
            s_Mappings_left.type = KeyMap.KeyMap_Left;
            s_Mappings_left.mapping = KeyMap.KeyMap_Left;
            KeyMappings.Add(s_Mappings_left);

            S_Mappings s_Mappings_right = new S_Mappings();
            s_Mappings_right.type = KeyMap.KeyMap_Right;
            s_Mappings_right.mapping = KeyMap.KeyMap_Right;
            KeyMappings.Add(s_Mappings_right);
        }

        /// <summary>
        /// Writes a separator line, then one line for each entry, then values read from S_Sticks
        /// and S_Vibration.
        /// </summary>
        public static void TestPrintf()
        {
            System.Diagnostics.Debug.WriteLine("---------------------");
            foreach (var item in KeyMappings)
            {
                System.Diagnostics.Debug.WriteLine("s_Mappings : " + item.type.ToString() + "   " + item.mapping.ToString());
            }
            System.Diagnostics.Debug.WriteLine("S_SticksLeft:" + UWPAdvance.Sticks.S_Sticks.leftStart_value.ToString() + " " + UWPAdvance.Sticks.S_Sticks.leftEnd_value.ToString());
            System.Diagnostics.Debug.WriteLine("S_SticksRight:" + UWPAdvance.Sticks.S_Sticks.rightStart_value.ToString() + " " + UWPAdvance.Sticks.S_Sticks.rightEnd_value.ToString());
            System.Diagnostics.Debug.WriteLine("S_Vibration:" + UWPAdvance.Vibration.S_Vibration.l_value.ToString() + " " + UWPAdvance.Vibration.S_Vibration.r_value.ToString() + " " + UWPAdvance.Vibration.S_Vibration.l2_value.ToString() + " " + UWPAdvance.Vibration.S_Vibration.r2_value.ToString());
        }

        /// <summary>
        /// Sets mapping on every entry whose type matches, so duplicate entries stay in step; a
        /// type that is not in the list is not added. Only a field of each stored object changes,
        /// not the list itself, so the foreach loop is not disturbed.
        /// </summary>
        public static void updateKeyMappings(S_Mappings s_Mappings)
        {
            foreach (var item in KeyMappings)
            {
                if (item.type == s_Mappings.type)
                {
                    item.mapping = s_Mappings.mapping;
                }
            }
        }

    }

    /// <summary>
    /// Because this is a class, the foreach loop in updateKeyMappings can assign to its fields, and
    /// the change shows through every reference to the stored entry.
    /// </summary>
    public sealed class S_Mappings
    {
        public KeyMap type;
        public KeyMap mapping;
    }
}
