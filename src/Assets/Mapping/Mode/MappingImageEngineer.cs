/*
 * Builds image resource names for controller keys by joining a prefix, a short key label and, when
 * the key is selected, a "_selection" suffix. Both public methods share getMapKeyString, which
 * turns a KeyMap into its label. Only the setting-page variant can give the Chinese forms of the
 * Null and Swap labels.
 */
using UWPAdvance.Mode;

namespace UWPAdvance.Assets.Mapping.Mode
{

    public static class MappingImageEngineer
    {
        /// <summary>
        /// Passes false as isSettingMapping, so Null and Swap never take the _cn form here. For
        /// example, KeyMap_L1 with isSelected true gives mapping_LB_selection.
        /// </summary>
        public static string getKeyMapString(KeyMap keymap, bool isSelected, bool isjieji)
        {
            string str = "mapping_";
            string btn = getMapKeyString(keymap, false, isjieji);
            if (isSelected)
            {
                btn = btn + "_selection";
            }
            return str + btn;
        }

        /// <summary>
        /// Works like getKeyMapString, but uses the settingMapping_ prefix and passes
        /// isSettingMapping as true. For example, KeyMap_N, not selected, with
        /// Tools.Language.isCN() true gives settingMapping_Null_cn.
        /// </summary>
        public static string getMappingSettingString(KeyMap keymap, bool isSelected, bool isjieji)
        {
            string str = "settingMapping_";
            string btn = getMapKeyString(keymap, true, isjieji);
            if (isSelected)
            {
                btn = btn + "_selection";
            }
            return str + btn;
        }

        /// <summary>
        /// Every check runs in turn with no early return; since a KeyMap holds only one value, at
        /// most one branch assigns btn.
        /// </summary>
        private static string getMapKeyString(KeyMap keymap, bool isSettingMapping, bool isjieji)
        {
            string btn = "";

            if (keymap == KeyMap.KeyMap_A)
            {
                btn = "A";
            }
            if (keymap == KeyMap.KeyMap_B)
            {
                btn = "B";
            }
            if (keymap == KeyMap.KeyMap_X)
            {
                btn = "X";
            }
            if (keymap == KeyMap.KeyMap_Y)
            {
                btn = "Y";
            }
            if (keymap == KeyMap.KeyMap_L1)
            {
                btn = "LB";
            }
            if (keymap == KeyMap.KeyMap_R1)
            {
                btn = "RB";
            }
            if (keymap == KeyMap.KeyMap_L2)
            {
                btn = "LT";
            }
            if (keymap == KeyMap.KeyMap_R2)
            {
                btn = "RT";
            }
            // The stick-click labels depend on isjieji: KeyMap_L3 gives LSB when it is true and LS
            // when false, and KeyMap_R3 likewise gives RSB or RS.
            if (keymap == KeyMap.KeyMap_L3)
            {
                if (isjieji)
                {
                    btn = "LSB";
                }
                else
                {
                    btn = "LS";
                }
            }
            if (keymap == KeyMap.KeyMap_R3)
            {
                if (isjieji)
                {
                    btn = "RSB";
                }
                else
                {
                    btn = "RS";
                }
            }
            if (keymap == KeyMap.KeyMap_Up)
            {
                btn = "Up";
            }
            if (keymap == KeyMap.KeyMap_Left)
            {
                btn = "Left";
            }
            if (keymap == KeyMap.KeyMap_Right)
            {
                btn = "Right";
            }
            if (keymap == KeyMap.KeyMap_Down)
            {
                btn = "Down";
            }
            if (keymap == KeyMap.KeyMap_P1)
            {
                btn = "P1";
            }
            if (keymap == KeyMap.KeyMap_P2)
            {
                btn = "P2";
            }
            if (keymap == KeyMap.KeyMap_Home)
            {
                btn = "Xbox";
            }
            if (keymap == KeyMap.KeyMap_Start)
            {
                btn = "Menu";
            }
            if (keymap == KeyMap.KeyMap_Select)
            {
                btn = "View";
            }
            if (keymap == KeyMap.KeyMap_N)
            {
                btn = "Null";
                // The single & evaluates both sides, so isCN() is called even when
                // isSettingMapping is false; the _cn label applies only when both are true.
                if (Tools.Language.isCN() & isSettingMapping)
                {
                    btn = "Null_cn";
                }
            }
            if (keymap == KeyMap.KeyMap_Swap)
            {
                btn = "Swap";
                if (Tools.Language.isCN() & isSettingMapping)
                {
                    btn = "Swap_cn";
                }
            }
            return btn;
        }

    }

}
