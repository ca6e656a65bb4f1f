/*
 * Four plain property classes with no behaviour, each carrying an id; Tools.id is a byte, so it
 * holds only 0 to 255, while the other three use int ids.
 */
using System;

namespace EvnoMex
{
    /// <summary>
    /// Records of the usage web service, as UsageTracking sends and reads them.
    /// </summary>
    public class Build
    {
        public int id { get; set; }
        public string Number { get; set; }
    }
    public class Macaddress
    {
        public int id { get; set; }
        public string MacAddress { get; set; }
        public string user { get; set; }
    }
    public class Tools
    {
        public byte id { get; set; }
        public string name { get; set; }
        public DateTime date { get; set; }
    }
    public class ToolUsage
    {
        public int id { get; set; }
        public int macid { get; set; }
        public int toolid { get; set; }
        public int days2015 { get; set; }
        public int executed { get; set; }
    }
}
