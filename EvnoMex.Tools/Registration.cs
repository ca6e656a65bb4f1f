/*
 * Decides whether one tool may run with full functionality on this machine by checking an
 * authorization code against the machine's MAC address and the tool name. The constructor reads
 * the MAC address once. VerifyCodeInFile loads the saved code into AuthorizationCodeEntered and
 * hands it to VerifyCodeEntered. VerifyCodeEntered sets OkCodeVerified and RemainingDays and
 * appends the reason for any failure to sDebugMessages. OkFullFunctionality combines that result
 * with OkSponsored.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace EvnoMex
{
    /// <summary>
    /// Licence state of one tool on this machine. A code is "yyyyMMdd-signature": the vendor's
    /// RSA signature (SHA-256) over "MAC address|tool name|yyyyMMdd", checked with the vendor's
    /// public key only. A verified code is saved in the toolbox folder and checked again at start.
    /// </summary>
    public class Registration
    {
        /// <summary>
        /// Base64 modulus of the RSA public key; with exponent 65537 (bytes 1, 0, 1) it is the only
        /// key used to check signatures.
        /// </summary>
        private const string PublicKeyModulus = "uIBFTPly6rPzU1UVk05b39Pf0dV9IqjNOxiOBirekcD/vxuCojtkLRHdwiGkZg5vZ/qMdAfI6N+zdFXmPEpyKA9jAqa/uXWZhj9bKBSKFsaySjkTRKoX58NvMV++Gb4B73Tj9dBVllD94FZ6V/34NssDVPvW2QlcJzC94fX3/Ks=";

        public string[] FilePath;
        public string MacAddress;
        public string[] ToolName;
        public int[] ToolId;
        public string AuthorizationCodeEntered;
        public bool OkCodeVerified;
        public bool OkSponsored;
        public DateTime SponsorExpirationDate;
        public int RemainingDays;
        public string sDebugMessages;

        public bool OkFullFunctionality
        {
            get { return OkCodeVerified || OkSponsored; }
        }

        public Registration(string toolName)
        {
            FilePath = new string[4];
            ToolName = new string[] { toolName };
            ToolId = new int[] { 0 };
            MacAddress = GetMacAddress();
            AuthorizationCodeEntered = "";
            OkCodeVerified = false;
            OkSponsored = false;
            SponsorExpirationDate = DateTime.MinValue;
            // -99999 means no code has been verified; VerifyCodeEntered resets it to this before
            // every check.
            RemainingDays = -99999;
            sDebugMessages = "";
        }

        /// <summary>
        /// The arrays are cloned, so later changes to this object's arrays do not reach source.
        /// </summary>
        public void Copy(Registration source)
        {
            FilePath = (string[])source.FilePath.Clone();
            MacAddress = source.MacAddress;
            ToolName = (string[])source.ToolName.Clone();
            ToolId = (int[])source.ToolId.Clone();
            AuthorizationCodeEntered = source.AuthorizationCodeEntered;
            OkCodeVerified = source.OkCodeVerified;
            OkSponsored = source.OkSponsored;
            SponsorExpirationDate = source.SponsorExpirationDate;
            RemainingDays = source.RemainingDays;
            sDebugMessages = source.sDebugMessages;
        }

        /// <summary>
        /// The toolbox folder in the user's documents, created when missing.
        /// </summary>
        public static string GetGartenixToolboxPath()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "GartenixToolBox");
            // CreateDirectory does nothing when the folder already exists, so every caller gets a
            // path that can be written to.
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Re-checks the code saved for this tool, if any.
        /// </summary>
        public bool VerifyCodeInFile()
        {
            string fn = CodeFileName();
            // A missing file gives an empty code, which VerifyCodeEntered rejects without adding a
            // message.
            AuthorizationCodeEntered = File.Exists(fn) ? File.ReadAllText(fn).Trim() : "";
            return VerifyCodeEntered(false);
        }

        /// <summary>
        /// Checks AuthorizationCodeEntered. okSave (a click on Register) saves a verified code.
        /// </summary>
        public bool VerifyCodeEntered(bool okSave)
        {
            // Both results are reset first, so a failed check never leaves an earlier success
            // standing.
            OkCodeVerified = false;
            RemainingDays = -99999;
            string code = (AuthorizationCodeEntered ?? "").Trim();
            if (code.Length == 0) return false;
            // Without a '-', k is -1 and Substring(0, -1) throws; the catch below then reports a
            // format error.
            int k = code.IndexOf('-');
            DateTime expiry;
            byte[] signature;
            try
            {
                expiry = DateTime.ParseExact(code.Substring(0, k), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                signature = Convert.FromBase64String(code.Substring(k + 1));
            }
            catch
            {
                sDebugMessages += "Code format not recognized." + Environment.NewLine;
                return false;
            }
            // The signed text is rebuilt from the parsed date in the same yyyyMMdd form, so a code
            // made for another MAC address, tool or date fails the signature check.
            byte[] data = Encoding.UTF8.GetBytes(MacAddress + "|" + ToolName[0] + "|" + expiry.ToString("yyyyMMdd"));
            bool okSignature;
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(new RSAParameters() { Modulus = Convert.FromBase64String(PublicKeyModulus), Exponent = new byte[] { 1, 0, 1 } });
                okSignature = rsa.VerifyData(data, CryptoConfig.MapNameToOID("SHA256"), signature);
            }
            if (!okSignature)
            {
                sDebugMessages += "Code does not match MAC address " + MacAddress + " and tool " + ToolName[0] + "." + Environment.NewLine;
                return false;
            }
            // Counts whole days from today to the expiry date: a code expiring today gives 0 and
            // is still accepted, while one that expired yesterday gives -1 and is rejected.
            RemainingDays = (int)Math.Floor(expiry.Subtract(DateTime.Today).TotalDays);
            OkCodeVerified = RemainingDays >= 0;
            if (!OkCodeVerified) sDebugMessages += "Code expired on " + expiry.ToString("yyyy-MM-dd") + "." + Environment.NewLine;
            else if (okSave) File.WriteAllText(CodeFileName(), code);
            return OkCodeVerified;
        }

        private string CodeFileName()
        {
            // Each tool has its own file, named from ToolName[0] with ".code" appended.
            return Path.Combine(GetGartenixToolboxPath(), Math0D.CleanFileName(ToolName[0], false, false) + ".code");
        }

        private static string GetMacAddress()
        {
            try
            {
                // Takes the first non-loopback interface with a 6-byte address, in the order the
                // system lists them. PhysicalAddress.ToString gives the hex digits without
                // separators.
                NetworkInterface ni = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
                    n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length == 6);
                return ni == null ? "" : ni.GetPhysicalAddress().ToString();
            }
            catch
            {
                // Any failure yields an empty address, which then goes into the signed text
                // unchanged.
                return "";
            }
        }
    }
}
