using System;

namespace EvnoMex
{
	/// <summary>
	/// One-dimension array of segments of type SegmentL, which contains lines 
	/// formed by two points and a direction vector from point 1 to point 2
	/// </summary>
	public class SegmentL1D
	{
		/// <summary>
		/// Copy
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public static SegmentL[] Copy(SegmentL[] s)
		{
			SegmentL[] Res = new SegmentL[s.Length];
			// Each element is copied through Copy, so the result shares no SegmentL objects with
			// s.
			for (int i = 0; i < s.Length; i++) Res[i] = s[i].Copy();
			return Res;
		}
		/// <summary>
		/// Copy partially
		/// </summary>
		/// <param name="s"></param>
		/// <param name="k1"></param>
		/// <param name="k2"></param>
		/// <returns></returns>
		public static SegmentL[] Copy(SegmentL[] s, int k1, int k2)
		{
			// k1 and k2 are both inclusive, so k1=2 and k2=4 give 3 segments. Both must lie inside
			// s.
			SegmentL[] Res = new SegmentL[k2 - k1 + 1];
			for (int i = k1; i <= k2; i++) Res[i - k1] = s[i].Copy();
			return Res;
		}
		/// <summary>
		/// Redimension the size of a SegmentL array
		/// </summary>
		/// <param name="s"></param>
		/// <param name="nS1"></param>
		/// <returns></returns>
		public static SegmentL[] ReDim(SegmentL[] s, int nS1)
		{
			SegmentL[] Res = new SegmentL[nS1];
			// Shrinking drops the tail. Growing leaves the extra slots null.
			int nMin = nS1 < s.Length ? nS1 : s.Length;
			for (int i = 0; i < nMin; i++) Res[i] = s[i].Copy();
			return Res;
		}
		/// <summary>
		/// Convert to string
		/// </summary>
		/// <param name="s"></param>
		/// <param name="sDoubleFormat"></param>
		/// <returns></returns>
		public static string ToString(SegmentL[] s, string sDoubleFormat)
		{
			string Res = "";
			for (int i = 0; i < s.Length; i++)
			{
				// Writes one line per segment, prefixed with its index, using sDoubleFormat for
				// every value.
				Res = Res + i.ToString() +
					":P1=" + s[i].P1.ToString(sDoubleFormat) +
					",P2=" + s[i].P2.ToString(sDoubleFormat) +
					",V12=" + s[i].V12.ToString(sDoubleFormat) +
					",D12=" + s[i].D12.ToString(sDoubleFormat) + Environment.NewLine;
			}
			return Res;
		}
	}
}
