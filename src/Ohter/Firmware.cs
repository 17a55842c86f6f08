/*
 * Data shapes for a firmware-server reply, read by HttpTools.JsonToObject: msgState and error
 * report the outcome, and list holds the firmware entries offered. Each entry has a download URL,
 * a file name and size, an md5, and readme text in two languages.
 */
using System.Collections.Generic;

namespace UWPAdvance.Ohter
{
    public sealed class FirmwareMessage
    {
        public int msgState { get; set; }
        public string error { get; set; }
        public List<Firmware> list { get; set; }
    }
    public sealed class Firmware
    {
        public string date { get; set; }
        public string fileName { get; set; }
        public int fileSize { get; set; }
        public string fileURL { get; set; }
        public string readme_en { get; set; }
        public int id { get; set; }
        public string readme { get; set; }
        public int type { get; set; }
        public string md5 { get; set; }
        /// <summary>
        /// A float, so 1.1f here must equal the version the app sends for an update check to count
        /// as up to date.
        /// </summary>
        public float version { get; set; }
        public string beta { get; set; }
    }

}
