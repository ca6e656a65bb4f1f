using System;
using DHI.Generic.MikeZero;

namespace EvnoMex
{
    /// <summary>
    /// Checks that the EUM item and unit lists of the DHI library can be read.
    /// </summary>
    public class EUM_2012r
    {
        public bool okRead;

        public EUM_2012r()
        {
            try
            {
                okRead = Enum.GetNames(typeof(eumItem)).Length > 0 && Enum.GetNames(typeof(eumUnit)).Length > 0;
            }
            catch
            {
                okRead = false;
            }
        }
    }
}
