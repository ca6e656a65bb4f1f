using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EvnoMex
{
    /// <summary>
    /// The recent folders behind the path combos, the latest first, without repeats.
    /// </summary>
    public class FilePathList
    {
        private const int _nMax = 10;
        private List<string> _paths;
        /// <summary>
        /// Width in pixels of the longest folder, for the combos' drop-down lists.
        /// </summary>
        public int maxWidth;

        public FilePathList()
        {
            _paths = new List<string>();
            maxWidth = 0;
        }

        /// <summary>
        /// Puts filePath first (an empty one is left out) and returns the list.
        /// </summary>
        public string[] updatePathList(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                int k = GetIndex(filePath);
                if (k >= 0) _paths.RemoveAt(k);
                _paths.Insert(0, filePath);
                if (_paths.Count > _nMax) _paths.RemoveAt(_nMax);
            }
            maxWidth = 0;
            foreach (string p in _paths)
            {
                int w = TextRenderer.MeasureText(p, SystemFonts.DefaultFont).Width;
                if (w > maxWidth) maxWidth = w;
            }
            return _paths.ToArray();
        }

        /// <summary>
        /// Position of filePath in the list, case ignored, or -1.
        /// </summary>
        public int GetIndex(string filePath)
        {
            return _paths.FindIndex(p => string.Equals(p, filePath, System.StringComparison.OrdinalIgnoreCase));
        }
    }
}
