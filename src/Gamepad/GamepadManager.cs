/*
 * Routes configuration work to the handler for the connected device, picked by comparing
 * PIDVID.current_PID with known product IDs, and implements the Jieji handler in full. For Jieji,
 * the record held by Advances.JiejiAdvance.Instance.record_Jieji is the shared state.
 * PrepareRefreshUI checks its CRC and unpacks it into the global Mode.S_KeyMappings list and
 * Sticks.S_JiejiSticks values. PrepareWrite packs those globals back, sets the enable flag and
 * recomputes the CRC. saveReset copies the record into a reset snapshot, which isSync, isReset and
 * reset compare against or restore from. Each dispatch method does nothing when the PID matches
 * none of its branches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UWPAdvance.Advances;
using UWPAdvance.Tools;

namespace UWPAdvance.Gamepad
{
    public static class GamepadManager
    {
        /// <summary>
        /// Only the Xbox wired PID has a read path here; for any other PID, including both Jieji
        /// PIDs, this returns without reading anything.
        /// </summary>
        public static void readAdvance()
        {
            if (PIDVID.current_PID == PIDVID.xboxWired_PID)
            {
                Advances.XboxWiredAdvance.Instance.readCustomConfig();
                return;
            }
        }
        public static void writeAdvance()
        {
            if(PIDVID.current_PID == PIDVID.xboxWired_PID)
            {
                Advances.XboxWiredAdvance.Instance.writeCustomConfig();
                return;
            }

            if(PIDVID.current_PID == PIDVID.UltimateWired_PID)
            {
                Advances.UltimateWiredAdvance.Instance.writeCustomConfig();
                return;
            }

            // Two distinct product IDs both select the Jieji handler, and every Jieji branch in
            // this class tests both of them.
            if (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1)
            {
                Advances.JiejiAdvance.Instance.writeCustomConfig();
                return;
            }
        }

        /// <summary>
        /// Each branch sets its UI class's isReadDone flag before refreshing, so anything that
        /// checks that flag during the refresh already sees true.
        /// </summary>
        public static void PrepareRefreshUI()
        {
            if (PIDVID.current_PID == PIDVID.xboxWired_PID)
            {
                BasicAdvanceUI.isReadDone = true;
                XboxWiredAdvanceUI.Instance.PrepareRefreshUI();
                return;
            }
            if (PIDVID.current_PID == PIDVID.UltimateWired_PID)
            {
                BasicAdvanceUI.isReadDone = true;
                UltimateWiredAdvanceUI.Instance.PrepareRefreshUI();
                return;
            }
            if (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1)
            {
                // Jieji keeps its own static isReadDone instead of BasicAdvanceUI.isReadDone, so
                // the two flags must be checked separately.
                Gamepad.JiejiAdvanceUI.isReadDone = true;
                Gamepad.JiejiAdvanceUI.Instance.PrepareRefreshUI();
            }
        }
        public static void PrepareWrite()
        {
            if (PIDVID.current_PID == PIDVID.xboxWired_PID)
            {
                XboxWiredAdvanceUI.Instance.PrepareWrite();
                return;
            }
            if(PIDVID.current_PID == PIDVID.UltimateWired_PID)
            {
                UltimateWiredAdvanceUI.Instance.PrepareWrite();
                return;
            }

            if (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1)
            {
                Gamepad.JiejiAdvanceUI.Instance.PrepareWrite();
            }
        }

        /// <summary>
        /// Takes the snapshot from the live record of the current device, so later edits to the
        /// record can be compared with it or undone; call it after a read and before any editing.
        /// </summary>
        public static void saveReset()
        {
            if (PIDVID.current_PID == PIDVID.xboxWired_PID)
            {
                Advances.XboxWiredAdvance.Instance.record_xboxwired_Reset = SHBuffer.DeepCopyByXml<Advances.XboxWiredAdvance.custom_XboxWiredAdvance>
                                                                                            (Advances.XboxWiredAdvance.Instance.record_xboxwired);
                return;
            }
            if (PIDVID.current_PID == PIDVID.UltimateWired_PID)
            {
                Advances.UltimateWiredAdvance.Instance.ultimatewired_record_reset = SHBuffer.DeepCopyByXml<Advances.UltimateWiredAdvance.ultimate_wired_adapter_info_record_t>
                                                                                            (Advances.UltimateWiredAdvance.Instance.ultimatewired_record);
                return;
            }

            if (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1)
            {
                Advances.JiejiAdvance.Instance.record_Jieji_Reset = SHBuffer.DeepCopyByXml<Advances.JiejiAdvance.user_custom_info_record_t>
                                                                         (Advances.JiejiAdvance.Instance.record_Jieji);
                return;
            }
        }
        public static void reset(MenuType menuType)
        {
            if (PIDVID.current_PID == PIDVID.xboxWired_PID)
            {
                XboxWiredAdvanceUI.Instance.reset(menuType);
                return;
            }
            if (PIDVID.current_PID == PIDVID.UltimateWired_PID)
            {
                UltimateWiredAdvanceUI.Instance.reset(menuType);
                return;
            }
            if (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1)
            {
                Gamepad.JiejiAdvanceUI.Instance.reset(menuType);
                return;
            }
        }

        /// <summary>
        /// Only the Ultimate wired PID needs slot initialisation; for every other PID this does
        /// nothing.
        /// </summary>
        public static void InitCurslot()
        {
            if(PIDVID.current_PID == PIDVID.UltimateWired_PID)
            {
                UltimateWiredAdvanceUI.InitCurslot();
            }
        }
    }

    /// <summary>
    /// Holds the Jieji settings logic as a lazily created singleton whose methods read and write
    /// the shared record and the global mapping and stick state.
    /// </summary>
    sealed class JiejiAdvanceUI
    {
        /// <summary>
        /// Set to true by GamepadManager.PrepareRefreshUI just before the record is unpacked.
        /// </summary>
        public static bool isReadDone;

        private JiejiAdvanceUI() { }
        public static JiejiAdvanceUI Instance
        {
            get
            {
                // The lock is taken on every access, not only on first creation, so concurrent
                // first calls cannot build two instances.
                lock (padlock)
                {
                    if (instance == null)
                        instance = new JiejiAdvanceUI();
                    return instance;
                }
            }
        }

        /// <summary>
        /// Order matters: readCRC may clear flag, and both readMappings and readSticks fall back to
        /// defaults whenever flag is not flag_enable.
        /// </summary>
        public void PrepareRefreshUI()
        {
            readCRC();
            readMappings();
            readSticks();
        }
        /// <summary>
        /// Recomputes the CRC over the first 140 serialized bytes, the same span writeCRC covers,
        /// and marks the record invalid by zeroing flag on a mismatch, so a corrupt record is shown
        /// as defaults.
        /// </summary>
        public void readCRC()
        {
            byte[] src = SHBuffer.StructToBytes(Advances.JiejiAdvance.Instance.record_Jieji);
            UInt16 crc = ANSI_CRC_16(src, 140);
            Debug.WriteLine("读取到的CRC:" + Advances.JiejiAdvance.Instance.record_Jieji.crc);
            Debug.WriteLine("CRC:" + crc);
            if(Advances.JiejiAdvance.Instance.record_Jieji.crc != crc)
            {
                Advances.JiejiAdvance.Instance.record_Jieji.flag = 0;
            }
        }

        /// <summary>
        /// Replaces the whole global mapping list, so any unsaved edits in it are lost.
        /// </summary>
        private void readMappings()
        {
            Mode.S_KeyMappings.KeyMappings = getS_Mappings(Advances.JiejiAdvance.Instance.record_Jieji.map_key);
        }
        /// <summary>
        /// Builds one entry pairing a physical button (type) with the code it should send
        /// (mapping).
        /// </summary>
        static Mode.S_Mappings getS_Mappings(Mode.KeyMap type,Mode.KeyMap mapKey)
        {
            return new Mode.S_Mappings { type= type, mapping = mapKey };
        }
        /// <summary>
        /// With a valid flag, slots key[0] to key[13] are read in a fixed order: A, B, X, Y, L1,
        /// R1, L2, R2, L3, R3, Select, Start, Share, Logo. That order must match the one
        /// getMappings() uses when writing.
        /// </summary>
        public  static List<Mode.S_Mappings> getS_Mappings(Advances.JiejiAdvance.map_key_record_t mapKeyRecord)
        {
            List<Mode.S_Mappings> s_Mappings = new List<Mode.S_Mappings>();
            // flag is compared with the 0xAA55 marker; any other value, including 0 after a CRC
            // mismatch, selects the defaults below.
            if (Advances.JiejiAdvance.Instance.record_Jieji.flag == flag_enable)
            {
                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_A, (Mode.KeyMap)mapKeyRecord.key[0]));
                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_B, (Mode.KeyMap)mapKeyRecord.key[1]));
                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_X, (Mode.KeyMap)mapKeyRecord.key[2]));
                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_Y, (Mode.KeyMap)mapKeyRecord.key[3]));

                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_L1, (Mode.KeyMap)mapKeyRecord.key[4]));
                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_R1, (Mode.KeyMap)mapKeyRecord.key[5]));
                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_L2, (Mode.KeyMap)mapKeyRecord.key[6]));
                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_R2, (Mode.KeyMap)mapKeyRecord.key[7]));


                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_L3, (Mode.KeyMap)mapKeyRecord.key[8]));
                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_R3, (Mode.KeyMap)mapKeyRecord.key[9]));

                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_Select, (Mode.KeyMap)mapKeyRecord.key[10]));
                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_Start, (Mode.KeyMap)mapKeyRecord.key[11]));

                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_Share, (Mode.KeyMap)mapKeyRecord.key[12]));
                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_Logo, (Mode.KeyMap)mapKeyRecord.key[13]));

                
            }
            else
            {
                // Defaults map each button to itself, except that Share sends Turbo and Logo sends
                // Home, the same codes found at indexes 12 and 13 of emptyKeys.
                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_A, Mode.KeyMap.KeyMap_A));
                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_B, Mode.KeyMap.KeyMap_B));
                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_X, Mode.KeyMap.KeyMap_X));
                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_Y, Mode.KeyMap.KeyMap_Y));

                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_L1, Mode.KeyMap.KeyMap_L1));
                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_R1, Mode.KeyMap.KeyMap_R1));
                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_L2, Mode.KeyMap.KeyMap_L2));
                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_R2, Mode.KeyMap.KeyMap_R2));


                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_L3, Mode.KeyMap.KeyMap_L3));
                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_R3, Mode.KeyMap.KeyMap_R3));

                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_Select, Mode.KeyMap.KeyMap_Select));
                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_Start, Mode.KeyMap.KeyMap_Start));

                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_Share, Mode.KeyMap.KeyMap_Turbo));
                s_Mappings.Add(getS_Mappings(Mode.KeyMap.KeyMap_Logo, Mode.KeyMap.KeyMap_Home));
                
            }

            return s_Mappings;
        }


        /// <summary>
        /// The feature word packs three 2-bit fields: LS in bits 0-1, RS in bits 2-3 and DP in bits
        /// 4-5.
        /// </summary>
        private void readSticks()
        {
            UInt32 value = Advances.JiejiAdvance.Instance.record_Jieji.joy_feature.feature;

            // An invalid or disabled record resets all three stick settings to 0, the value
            // isnotEmptyConfig treats as unchanged.
            if (Advances.JiejiAdvance.Instance.record_Jieji.flag != flag_enable)
            {
                Sticks.S_JiejiSticks.LS = 0;
                Sticks.S_JiejiSticks.RS = 0;
                Sticks.S_JiejiSticks.DP = 0;
                return;
            }


            // For example, feature 0x26 (binary 100110) gives LS = 2, RS = (9 & 3) = 1 and DP = (2
            // & 3) = 2.
            Sticks.S_JiejiSticks.LS = (int)(value & 3);
            Sticks.S_JiejiSticks.RS = (int)((value >> 2) & 3);
            Sticks.S_JiejiSticks.DP = (int)((value >> 4) & 3);



        }

        /// <summary>
        /// writeFlag reads the map_key and joy_feature values just stored, so it must follow
        /// writeMappings and writeSticks, and writeCRC runs last so that the checksum covers the
        /// final flag.
        /// </summary>
        public void PrepareWrite()
        {
            Debug.WriteLine("准备写入街机数据");
            writeMappings();
            writeSticks();
            writeFlag();
            writeCRC();
        }



        /// <summary>
        /// Replaces map_key with a freshly allocated struct whose key array comes from the global
        /// mapping list.
        /// </summary>
        private void writeMappings()
        {
            Advances.JiejiAdvance.map_key_record_t new_map_key = SHBuffer.malloc<Advances.JiejiAdvance.map_key_record_t>();
            new_map_key.key = getMappings();
                Advances.JiejiAdvance.Instance.record_Jieji.map_key = new_map_key;
        }
        /// <summary>
        /// Returns the mapping of the first entry whose type matches. Any non-matching entry makes
        /// a direction key, or a key of 1&lt;&lt;18 (262144) or above, return its own code at once.
        /// Any other key not found yields 0, and so does an empty list.
        /// </summary>
        static UInt32 getMappings(Int64 type,List<Mode.S_Mappings> keyMappings)
        {
            UInt32 newMapping = 0;
            for (int i = 0; i < keyMappings.Count; i++)
            {
                Mode.S_Mappings s_Mappings = keyMappings[i];
                if (s_Mappings.type == (Mode.KeyMap)type)
                {
                    newMapping = (UInt32)s_Mappings.mapping;
                    break;
                }
                else
                {
                    // Because this break runs on the first non-matching entry, a direction or
                    // high-bit key gets a custom mapping only when the very first list entry has
                    // that type.
                    if ((type >= 262144)
                        || (type == (long)Mode.KeyMap.KeyMap_Right)
                        || (type == (long)Mode.KeyMap.KeyMap_Left)
                        || (type == (long)Mode.KeyMap.KeyMap_Down)
                        || (type == (long)Mode.KeyMap.KeyMap_Up))
                    {
                        newMapping =(UInt32) type;
                        break;
                    }
                }
            }
            return newMapping;
        }
        /// <summary>
        /// Produces the full key array in slot order: 14 buttons, then Up, Down, Left, Right at
        /// 14-17, then bit keys 1&lt;&lt;18 to 1&lt;&lt;31 at 18-31. This needs MAP_MAX to be at
        /// least 32.
        /// </summary>
        public  static UInt32[] getMappings()
        {
            Int32 length = Mode.S_KeyMappings.KeyMappings.Count;

            UInt32[] keyscode = new UInt32[(int)Advances.JiejiAdvance.MAP_KEY.MAP_MAX];
            // An empty global list leaves every slot 0 rather than writing defaults.
            if(length == 0)
            {
                return keyscode;
            }
            keyscode[0] = getMappings((long)Mode.KeyMap.KeyMap_A, Mode.S_KeyMappings.KeyMappings);
            keyscode[1] = getMappings((long)Mode.KeyMap.KeyMap_B, Mode.S_KeyMappings.KeyMappings);
            keyscode[2] = getMappings((long)Mode.KeyMap.KeyMap_X, Mode.S_KeyMappings.KeyMappings);
            keyscode[3] = getMappings((long)Mode.KeyMap.KeyMap_Y, Mode.S_KeyMappings.KeyMappings);

            keyscode[4] = getMappings((long)Mode.KeyMap.KeyMap_L1, Mode.S_KeyMappings.KeyMappings);
            keyscode[5] = getMappings((long)Mode.KeyMap.KeyMap_R1, Mode.S_KeyMappings.KeyMappings);
            keyscode[6] = getMappings((long)Mode.KeyMap.KeyMap_L2, Mode.S_KeyMappings.KeyMappings);
            keyscode[7] = getMappings((long)Mode.KeyMap.KeyMap_R2, Mode.S_KeyMappings.KeyMappings);

            keyscode[8] = getMappings((long)Mode.KeyMap.KeyMap_L3, Mode.S_KeyMappings.KeyMappings);
            keyscode[9] = getMappings((long)Mode.KeyMap.KeyMap_R3, Mode.S_KeyMappings.KeyMappings);

            keyscode[10] = getMappings((long)Mode.KeyMap.KeyMap_Select, Mode.S_KeyMappings.KeyMappings);
            keyscode[11] = getMappings((long)Mode.KeyMap.KeyMap_Start, Mode.S_KeyMappings.KeyMappings);

            keyscode[12] = getMappings((long)Mode.KeyMap.KeyMap_Share, Mode.S_KeyMappings.KeyMappings);
            keyscode[13] = getMappings((long)Mode.KeyMap.KeyMap_Logo, Mode.S_KeyMappings.KeyMappings);
            keyscode[14] = getMappings((long)Mode.KeyMap.KeyMap_Up, Mode.S_KeyMappings.KeyMappings);
            keyscode[15] = getMappings((long)Mode.KeyMap.KeyMap_Down, Mode.S_KeyMappings.KeyMappings);
            keyscode[16] = getMappings((long)Mode.KeyMap.KeyMap_Left, Mode.S_KeyMappings.KeyMappings);
            keyscode[17] = getMappings((long)Mode.KeyMap.KeyMap_Right, Mode.S_KeyMappings.KeyMappings);

            // For i = 0 the query is 1<<18 = 262144, which passes the high-key test, so slot 18
            // keeps code 262144 unless the first list entry maps it.
            for (int i = 0;i<14;i++)
            {
                keyscode[18+i] = getMappings(1L << (18 + i), Mode.S_KeyMappings.KeyMappings);
            }
                return keyscode;
        }

        private void writeSticks()
        {
            Debug.WriteLine("准备写入街机摇杆数据");
            Advances.JiejiAdvance.Instance.record_Jieji.joy_feature= getJiejiSticks();
        }



        /// <summary>
        /// Rebuilds the feature word from the globals, masking each field to 2 bits. LS = 2, RS =
        /// 1, DP = 2 gives 2 | 4 | 32 = 38 (0x26), the inverse of readSticks.
        /// </summary>
        public static Advances.JiejiAdvance.joy_feature_t getJiejiSticks()
        {
            Advances.JiejiAdvance.joy_feature_t new_joy_feature = SHBuffer.malloc<Advances.JiejiAdvance.joy_feature_t>();
            Debug.WriteLine("LS:" + Sticks.S_JiejiSticks.LS + "RS:" + Sticks.S_JiejiSticks.RS + "DP:" + Sticks.S_JiejiSticks.DP);

            // The value is built in a byte, so only bits 0-5 can ever be set in the stored
            // feature.
            byte new_value= 0;
            new_value |= ((byte)((Sticks.S_JiejiSticks.LS) & 3));
            new_value |= ((byte)((Sticks.S_JiejiSticks.RS & 3) << 2));
            new_value |= ((byte)((Sticks.S_JiejiSticks.DP & 3) << 4));

            new_joy_feature.feature = new_value;
            return new_joy_feature;
        }
        /// <summary>
        /// Marker stored in flag when the record holds a custom configuration; readCRC,
        /// getS_Mappings and readSticks treat any other value as "use defaults".
        /// </summary>
        public static Int64 flag_enable = 0xAA55;

        /// <summary>
        /// A configuration equal to the defaults is stored with flag 0, which reads back as the
        /// same defaults.
        /// </summary>
        public void writeFlag()
        {
            if(isnotEmptyConfig())
            {
                Advances.JiejiAdvance.Instance.record_Jieji.flag = (UInt32)flag_enable;
                return;
            }
            Advances.JiejiAdvance.Instance.record_Jieji.flag = 0;
        }

        /// <summary>
        /// Returns true when the live record differs from the reset snapshot, comparing serialized
        /// bytes from index 9 onward; a length mismatch also counts as different.
        /// </summary>
        public bool isSync()        //是否同步
        {
            byte[] record = SHBuffer.StructToBytes(Advances.JiejiAdvance.Instance.record_Jieji);
            byte[] record_reset = SHBuffer.StructToBytes(Advances.JiejiAdvance.Instance.record_Jieji_Reset);
            Debug.WriteLine("isSync:record:" + record.Length + "record_Reset:" + record_reset.Length);
            if (record.Length != record_reset.Length)
            {
                return true;
            }
            Debug.WriteLine("joy_feature:LS:" + (Advances.JiejiAdvance.Instance.record_Jieji.joy_feature.feature & 3));
            for (int i =0;i< record.Length;i++)
            {
                // Bytes 0 to 8 are skipped, so differences in that leading part, including flag,
                // never count.
                if(i<=8)        //跳过flag和Idle
                {
                    continue;
                }
                if(record[i] != record_reset[i])
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Compares only the part of the record that belongs to the given menu with the same part
        /// of the snapshot; any other menu type returns false.
        /// </summary>
        public bool isReset(MenuType menuType)
        {
            if(menuType == MenuType.MenuType_Mapping)
            {
                var record = SHBuffer.StructToBytes(Advances.JiejiAdvance.Instance.record_Jieji.map_key);
                var record_reset = SHBuffer.StructToBytes(Advances.JiejiAdvance.Instance.record_Jieji_Reset.map_key);
                if (record.Length != record_reset.Length)
                {
                    return true;
                }
                for (int i = 0; i < record.Length; i++)
                {
                    if (record[i] != record_reset[i])
                    {
                        return true;
                    }
                }
            }
            if (menuType == MenuType.MenuType_Sticks)
            {
                var record = SHBuffer.StructToBytes(Advances.JiejiAdvance.Instance.record_Jieji.joy_feature);
                var record_reset = SHBuffer.StructToBytes(Advances.JiejiAdvance.Instance.record_Jieji_Reset.joy_feature);
                if (record.Length != record_reset.Length)
                {
                    return true;
                }
                for (int i = 0; i < record.Length; i++)
                {
                    if (record[i] != record_reset[i])
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Restores only the selected part of the record from the snapshot, leaving the other part
        /// and the flag and CRC as they are until the next PrepareWrite.
        /// </summary>
        public void reset(MenuType menuType)
        {
            if (menuType == MenuType.MenuType_Mapping)
            {
                Advances.JiejiAdvance.Instance.record_Jieji.map_key= SHBuffer.DeepCopyByXml<Advances.JiejiAdvance.map_key_record_t>(Advances.JiejiAdvance.Instance.record_Jieji_Reset.map_key);
            }
            if (menuType == MenuType.MenuType_Sticks)
            {
                Advances.JiejiAdvance.Instance.record_Jieji.joy_feature = SHBuffer.DeepCopyByXml<Advances.JiejiAdvance.joy_feature_t>(Advances.JiejiAdvance.Instance.record_Jieji_Reset.joy_feature);
            }
        }

        /// <summary>
        /// Key codes of an unchanged configuration, in slot order. Indexes 0-13 match the defaults
        /// from getS_Mappings, and 14-31 match what getMappings() produces for keys without a
        /// custom mapping.
        /// </summary>
        uint[] emptyKeys = new uint[]{
            (uint)Mode.KeyMap.KeyMap_A,
            (uint)Mode.KeyMap.KeyMap_B,
            (uint)Mode.KeyMap.KeyMap_X,
            (uint)Mode.KeyMap.KeyMap_Y,
            (uint)Mode.KeyMap.KeyMap_L1,
            (uint)Mode.KeyMap.KeyMap_R1,
            (uint)Mode.KeyMap.KeyMap_L2,
            (uint)Mode.KeyMap.KeyMap_R2,
            (uint)Mode.KeyMap.KeyMap_L3,
            (uint)Mode.KeyMap.KeyMap_R3,
            (uint)Mode.KeyMap.KeyMap_Select,
            (uint)Mode.KeyMap.KeyMap_Start,
            (uint)Mode.KeyMap.KeyMap_Turbo,
            (uint)Mode.KeyMap.KeyMap_Home,
            (uint)Mode.KeyMap.KeyMap_Up,
            (uint)Mode.KeyMap.KeyMap_Down,
            (uint)Mode.KeyMap.KeyMap_Left,
            (uint)Mode.KeyMap.KeyMap_Right,
            1u<<18,
            1u<<19,
            1u<<20,
            1u<<21,
            1u<<22,
            1u<<23,
            1u<<24,
            1u<<25,
            1u<<26,
            1u<<27,
            1u<<28,
            1u<<29,
            1u<<30,
            1u<<31,
        };

        /// <summary>
        /// Returns true when the record differs from the empty configuration: a key array length
        /// other than 32, any change in the first 14 button slots, or a non-zero stick field.
        /// </summary>
        public bool isnotEmptyConfig()
        {
            var cur_KeyMap = Advances.JiejiAdvance.Instance.record_Jieji.map_key.key;
                if (cur_KeyMap.Length != emptyKeys.Length)
                {
                    Debug.WriteLine("isnotEmptyConfig:keylength:" + cur_KeyMap.Length + "---emtyplength:" + emptyKeys.Length);
                    return true;
                }

                // Only the 14 button slots are compared, so changes limited to direction or
                // bit-key slots do not count as a custom configuration.
                for (int i = 0; i < 14; i++)
                {
                    Debug.WriteLine("isnotEmptyConfig:key:" + cur_KeyMap[i] + "---emtyp:" + emptyKeys[i]);
                    if (cur_KeyMap[i] != (emptyKeys[i]))
                    {
                        return true;
                    }
                }
            if((Advances.JiejiAdvance.Instance.record_Jieji.joy_feature.feature & 3) != 0
                || ((Advances.JiejiAdvance.Instance.record_Jieji.joy_feature.feature>>2) & 3) != 0
                || ((Advances.JiejiAdvance.Instance.record_Jieji.joy_feature.feature >> 4) & 3) != 0)
            {
                Debug.WriteLine("isnotEmptyConfig:joy0:" + (Advances.JiejiAdvance.Instance.record_Jieji.joy_feature.feature & 3)
                    + "---joy1:" + ((Advances.JiejiAdvance.Instance.record_Jieji.joy_feature.feature>>2) & 3)
                    + "---joy2:" + ((Advances.JiejiAdvance.Instance.record_Jieji.joy_feature.feature >>4) & 3));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clearing only the flag is enough to make the next read fall back to defaults, but the
        /// CRC is not updated here.
        /// </summary>
        public void clearALL()
        {
            Advances.JiejiAdvance.Instance.record_Jieji.flag = 0;
        }

        /// <summary>
        /// Stores the checksum of the first 140 serialized bytes. readCRC hashes the same span, so
        /// the length and the serialization from SHBuffer.StructToBytes must stay the same in both.
        /// </summary>
        public void writeCRC()
        {
            byte[] src = SHBuffer.StructToBytes(Advances.JiejiAdvance.Instance.record_Jieji);
            UInt16 crc = ANSI_CRC_16(src, 140);
            Advances.JiejiAdvance.Instance.record_Jieji.crc = crc;
            Debug.WriteLine("读取到的CRC:" + Advances.JiejiAdvance.Instance.record_Jieji.crc);
            Debug.WriteLine("CRC:" + crc);
        }
        /// <summary>
        /// 功能：计算CRC16
        /// 参数1：待计算的数据
        /// 参数2：待计算的数据长度
        /// 返回：16位CRC校验码
        /// </summary>
        public UInt16 ANSI_CRC_16(byte[] btData, UInt16 nLength)
        {
            // 首先为CRC寄存器赋全1初值
            UInt16 crc = 0xFFFF;

            // The counters are UInt16 like nLength, so the loop handles at most 65535 bytes, and
            // btData must hold at least nLength bytes.
            UInt16 i, j;

            // 对数据的每一位进行循环计算
            for (i = 0; i < nLength; i++)
            {
                // 异或CRC寄存器与所传数据
                crc = (UInt16)(crc ^ btData[i]);
                // 循环8次
                for (j = 0; j < 8; j++)
                {
                    // 取得将被移出的最低位
                    UInt16 lowBit = (UInt16)(crc & 1);
                    // 右移一位
                    crc >>= 1;
                    // 如果移出的位为1
                    if (lowBit == 1)
                    {
                        // 异或多项式 0x8408，即0x1021颠倒次序后的结果。
                        crc = (UInt16)(crc ^ 0x8408);
                    }
                }
            }

            // There is no final inversion. As a single-step example, from 0xFFFF the low bit 1 is
            // shifted out, giving 0x7FFF, and XOR with 0x8408 gives 0xFBF7.
            return crc;
        }
        /// <summary>
        /// Created on first access to Instance and kept for the lifetime of the program.
        /// </summary>
        private static JiejiAdvanceUI instance = null;
        private static readonly object padlock = new object();
    }
}
