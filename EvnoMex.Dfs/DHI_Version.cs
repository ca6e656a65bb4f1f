using System;
using DHI.Mike.Install;

namespace EvnoMex
{
    public class DHI_Version
    {
        private int _userVersion;
        /// <summary>
        /// The version is detected once, at construction.
        /// </summary>
        public DHI_Version()
        {
            _userVersion = detectMZVersion();
        }

        /// <summary>
        /// Maps an internal version number to its release year. Unknown numbers give an empty
        /// string.
        /// </summary>
        public string Version2Year(int vN)
        {
            switch (vN)
            {
                case 20: return "2022";
                case 19: return "2021";
                case 18: return "2020";
                case 17: return "2019";
                case 16: return "2017";
                case 15: return "2016";
                case 14: return "2014";
                case 13: return "2012";
                case 12: return "2011";
                default: return "";
            }
        }

        public int getVersionNumber()
        {
            return _userVersion;
        }

        public string getInstallError(int vn)
        {
            return "Cannot find MIKE Zero " + Version2Year(vn) + " installation.";
        }

        public string getInstallError()
        {
            // _userVersion already holds the release year, or -1 when none was found.
            return "Cannot find MIKE Zero " + (_userVersion > 0 ? _userVersion.ToString() : "") + " installation.";
        }

        /// <summary>
        /// Tries version numbers from newest to oldest and stops at the first that sets up. The
        /// result is the release year as an int, not the version number. Returns -1 when none is
        /// found; versions below 12 have no release year and are not tried.
        /// </summary>
        private int detectMZVersion()
        {

            for (int trial = 20; trial >= 12; trial--)
            {
                if (MikeImport.Setup(trial, new string[] { "MIKE Zero" }))
                    return Convert.ToInt32(Version2Year(trial));
            }
            // none was found
            return -1;
        }
    }
}
