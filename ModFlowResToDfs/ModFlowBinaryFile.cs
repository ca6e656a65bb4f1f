/*
 * Reads binary grid output of three layouts: head, drawdown or concentration files with one 2-D
 * layer per record, and budget files whose records hold 3-D arrays or compact lists. ReadHeader
 * calls GetPrecision, which detects single or double precision by trial parsing and sizes the
 * per-record arrays. It then scans every header while skipping the data, to derive time steps,
 * labels and transport steps. ReadValuesNextTimeStep is then called in sequence from record 0,
 * each call filling the caller's 5-D array for one kstp/kper group from a reader kept open between
 * calls. All share the header arrays, grid sizes and BinaryFile.
 */
using System.Linq;

namespace EvnoMex
{
    /// <summary>
    /// Holds the detection results, the per-record headers and the reader as public fields, so one
    /// instance reads one file and its fields only hold usable values after ReadHeader returns
    /// true.
    /// </summary>
    public class ModFlowBinaryFile
    {
        /// <summary>
        /// Layout codes of a compact budget record, read after a negative layer count; each selects
        /// how many bytes follow and how they map onto the grid, and any other value makes parsing
        /// throw.
        /// </summary>
        public const int ICODE_0_NOT_SPECIFIED = 0;
        public const int ICODE_1_GRID_3D = 1;
        public const int ICODE_2_SIMPLE_LIST = 2;
        public const int ICODE_3_GRID_2D_PAIR = 3;
        public const int ICODE_4_GRID_2D_SINGLE = 4;
        public const int ICODE_5_LIST_WITH_AUX = 5;

        /// <summary>
        /// FilePath and FileName are joined with Path.Combine each time the file is opened, so both
        /// must be set before GetPrecision or ReadHeader.
        /// </summary>
        public string FileName;
        public string FilePath;
        /// <summary>
        /// Opened by ReadHeader and closed again at its end, then reopened by
        /// ReadValuesNextTimeStep when it starts at record 0; its stream position carries over from
        /// one of those calls to the next.
        /// </summary>
        public System.IO.BinaryReader BinaryFile;
        /// <summary>
        /// Set by ReadHeader and reused as the end-of-stream bound in ReadValuesNextTimeStep.
        /// </summary>
        public long BinaryFileLength;
        /// <summary>
        /// 1 for single and 2 for double precision, 0 when undetected; RealSize is Precision * 4
        /// bytes, so 2 gives 8.
        /// </summary>
        public int Precision;
        public int RealSize;
          
        /// <summary>
        /// These two flags pick the header layout used when reading: concentration files take the
        /// transport header, budget files the cell-by-cell header, and all others the head header.
        /// </summary>
        public bool DataAreConcentrations;
        public bool FileIsCbc;

        /// <summary>
        /// Grid size from the latest header read; every record overwrites nCol and nRow, and nLay
        /// becomes the largest layer value over all records.
        /// </summary>
        public int nCol;
        public int nRow;
        public int nLay;
        public int nTimeSteps;//also named nPer
        public int nTran;//MT3D only
        public int nText;//aka Description 

        //For reading
        public int nHeaders; //= number of time steps * number of Descriptions * number of transport steps (  * number of layers)
        /// <summary>
        /// Per-record header values in file order; numeric entries of records never read keep -1.
        /// </summary>
        public int[] kstpH;
        public int[] kperH;
        public int[] inlayH;
        public int[] ntransH;//MT3D only
        public int[] iCodeH;//CBC only
        public float[] deltH;//CBC only
        /// <summary>
        /// pertimH stays -1 for concentration records, which carry no period time, and deltH and
        /// iCodeH are only set for budget records.
        /// </summary>
        public float[] pertimH;
        public float[] totimH;
        public string[] textH;// aka Description
        /// <summary>
        /// Bytes of real data after each header, used to skip them during the header scan; it is 0
        /// for a record whose values were read, since the stream has already passed them.
        /// </summary>
        public long[] nNextBytesH;

        //Unique (participating) Kper Kstep Time Steps
        public int[] kstpU;
        public int[] kperU;
        public int[] ntransU;
        public float[] totimU;
        public string[] textU; // aka Description
        /// <summary>
        /// Log text that the methods append to; only the constructor resets it.
        /// </summary>
        public string sLogMessage;

        /// <summary>
        /// Leaves every array null and every count 0, so nothing can be read until ReadHeader
        /// succeeds.
        /// </summary>
        public ModFlowBinaryFile()
        {
            FileName = ""; FilePath = "";
            BinaryFile   = null;
            BinaryFileLength  = 0;
            Precision = 0; RealSize = 0;
            DataAreConcentrations = false;
            FileIsCbc = false;
            nCol = 0; nRow = 0; nLay = 0; nTimeSteps = 0; nTran = 0; nText = 0; nHeaders = 0;
            kstpH = null; kperH = null; inlayH = null; ntransH = null; iCodeH = null; deltH = null; pertimH = null; totimH = null; textH = null;
            nNextBytesH = null;          
            kstpU = null; kperU = null; ntransU = null; totimU = null; textU = null;
            sLogMessage = "";
        }

        /// <summary>
        /// Returns true when either detector recognizes the file; on success it sizes all
        /// per-record arrays to nHeaders, on failure it nulls them and sets RealSize to 0.
        /// </summary>
        public bool GetPrecision()
        {
            string fullFileName = System.IO.Path.Combine(FilePath, FileName);
            DataAreConcentrations = false;
            FileIsCbc = false;

            string sidentifier;
            // Grid data detection is tried first; its result counts only when the precision is 1
            // or 2 and at least one record was counted.
            Precision = ModFlowBinaryFile.BinaryDataFilePrecision(fullFileName, out sidentifier, out nHeaders);
            bool ok = (Precision == 1 || Precision == 2) && nHeaders > 0;

            if (!ok)
            {   //try cbc
                bool isCompact;
                // The budget layout is tried only after grid data detection fails, and FileIsCbc
                // records whether it succeeded.
                Precision = BudgetFilePrecision(fullFileName, out isCompact, out nHeaders);
                ok = (Precision == 1 || Precision == 2) && nHeaders > 0;
                FileIsCbc = ok;
                if (FileIsCbc) sLogMessage += "Binary file type = cbc" + System.Environment.NewLine;
            }
            else
            {   
                // The label of the last record parsed during detection decides the layout; in
                // single precision a transport header is as long as a head header, so a
                // concentration file can pass the first detection pass and is told apart only
                // here.
                DataAreConcentrations = sidentifier.ToLower() == "concentration";
                if (DataAreConcentrations) sLogMessage += " data are concentrations." + System.Environment.NewLine;
                else sLogMessage += " data are NOT concentrations." + System.Environment.NewLine;              
            }

            if (ok)
            {
                RealSize = Precision * 4;

                // Every array gets length nHeaders, since a file cannot have more records,
                // kstp/kper groups, labels or transport steps than that, and -1 is passed as the
                // fill value for entries not yet read.
                int defaultInt = -1;
                kstpH = Math1D.Uniform(nHeaders, defaultInt);
                kperH = Math1D.Uniform(nHeaders, defaultInt);
                inlayH = Math1D.Uniform(nHeaders, defaultInt);
                ntransH = Math1D.Uniform(nHeaders, defaultInt);
                iCodeH = Math1D.Uniform(nHeaders, defaultInt);
                float defaultFloat = -1;
                deltH = Math1D.Uniform(nHeaders, defaultFloat);
                pertimH = Math1D.Uniform(nHeaders, defaultFloat);
                totimH = Math1D.Uniform(nHeaders, defaultFloat);
                textH = new string[nHeaders];
                long defaultlong = -1;
                nNextBytesH = Math1D.Uniform(nHeaders, defaultlong);
                
                // The unique arrays are sized for the worst case of one distinct value per record.
                kstpU = Math1D.Uniform(nHeaders, defaultInt);
                kperU = Math1D.Uniform(nHeaders, defaultInt);
                ntransU = Math1D.Uniform(nHeaders, defaultInt);
                totimU = Math1D.Uniform(nHeaders, defaultFloat);
                textU = new string[nHeaders];

                sLogMessage += "Precision of binary file = " + Precision.ToString("0") + " => Real size = " + RealSize.ToString("0") + " bytes" + System.Environment.NewLine;
            }
            else
            {
                // Leaving the arrays null makes later reads fail instead of working on sizes from
                // an older file.
                RealSize = 0;
                kstpH = null; kperH = null; inlayH = null; ntransH = null; iCodeH = null; deltH = null; pertimH = null; totimH = null; textH = null;
                nNextBytesH = null;
                kstpU = null; kperU = null; ntransU = null; totimU = null; textU = null;
                sLogMessage += "Precision of binary file = " + Precision.ToString("0") + " NOT recognized." + System.Environment.NewLine;
            }

            return ok;
        } //end GetPrecision


        /// <summary>
        /// Scans every record header once without loading values; it returns false if detection
        /// fails or any header cannot be read, and then resets the counts to 0 and most arrays to
        /// null.
        /// </summary>
        public bool ReadHeader()
        {
            bool ok = GetPrecision();
            // Cleared first so the close at the end only acts on a reader opened here.
            BinaryFile = null;

            if (ok)
            {
                // Values from the previous record, starting at -1 so the first record always opens
                // a time step and skips the size check.
                int oldKstp = -1;
                int oldKper = -1;
                int oldNrow = -1;
                int oldNcol = -1;

                try
                {
                    // FileShare.ReadWrite lets the file be opened while another process still
                    // holds it open for writing.
                    BinaryFile = new System.IO.BinaryReader(new System.IO.FileStream(System.IO.Path.Combine(FilePath, FileName), System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite));
                    BinaryFileLength = BinaryFile.BaseStream.Length;
                    // Counts changes of kstp/kper between consecutive records: (1,1), (1,1),
                    // (2,1), (1,1) give 3 time steps, because a pair is only compared with the
                    // record just before it.
                    nTimeSteps = 0;//number of kstp/kper combinations

                    int il = 0;
                    // Stops at the end of the stream or after nHeaders records, whichever comes
                    // first.
                    while ((BinaryFile.BaseStream.Position < BinaryFileLength) && il < nHeaders)
                    {
                        string helpSlogMessage = "";

                        if (DataAreConcentrations)
                        {
                            float[,] m2D;
                            // false asks only for the header, so nNextBytesH receives the data
                            // size and m2D comes back unfilled.
                            ModFlowBinaryFile.ReadUcnHeader(Precision, BinaryFile, out kstpH[il], out kperH[il], out ntransH[il], out totimH[il], out textH[il], out nCol, out nRow, out inlayH[il], out nNextBytesH[il], false, out m2D);
                            helpSlogMessage = textH[il] + ", kstp=" + kstpH[il].ToString("0") + ", kper=" + kperH[il].ToString("0") + ", ntrans=" + ntransH[il].ToString("0") + ", totim=" + totimH[il].ToString() + ", ncol=" + nCol.ToString("0") + ", nrow=" + nRow.ToString("0") + ", ilay=" + inlayH[il].ToString("0");
                        }
                        else if (FileIsCbc == false)
                        {
                            float[,] m2D;
                            ModFlowBinaryFile.ReadModflowHeader(Precision, BinaryFile, out kstpH[il], out kperH[il], out pertimH[il], out totimH[il], out textH[il], out nCol, out nRow, out inlayH[il], out nNextBytesH[il], false, out m2D);
                            helpSlogMessage = textH[il] + ", kstp=" + kstpH[il].ToString("0") + ", kper=" + kperH[il].ToString("0") +  ", pertimd=" + pertimH[il].ToString() + ", totimd=" + totimH[il].ToString() + ", ncol=" + nCol.ToString("0") + ", nrow=" + nRow.ToString("0") + ", ilay=" + inlayH[il].ToString("0");
                        }
                        else
                        {
                            float[,,] m3D;
                            // For budget records inlayH holds the layer count, not a layer number,
                            // and iCodeH the compact layout code.
                            ModFlowBinaryFile.ReadCbcHeader(Precision, BinaryFile, out kstpH[il], out kperH[il], out deltH[il], out pertimH[il], out totimH[il], out textH[il], out nCol, out nRow, out inlayH[il], out iCodeH[il], out nNextBytesH[il], false, out m3D);
                            helpSlogMessage = textH[il] + ", kstp=" + kstpH[il].ToString("0") + ", kper=" + kperH[il].ToString("0") + ", deltd=" + deltH[il].ToString() + ", pertimd=" + pertimH[il].ToString() + ", totimd=" + totimH[il].ToString() + ", ncol=" + nCol.ToString("0") + ", nrow=" + nRow.ToString("0") + ", nlay=" + inlayH[il].ToString("0") + ", iCode=" + iCodeH[il].ToString("0");
                        }

                        sLogMessage += helpSlogMessage + " - header read." + System.Environment.NewLine;

                        if (oldKstp != kstpH[il] || oldKper != kperH[il])
                        {
                            // totimU keeps the time of the first record of each kstp/kper group.
                            kstpU[nTimeSteps] = kstpH[il]; kperU[nTimeSteps] = kperH[il]; totimU[nTimeSteps] = totimH[il];
                            nTimeSteps++;
                            oldKstp = kstpH[il]; oldKper = kperH[il];
                        }

                        // Sizes are only compared from the second record on; a mismatch is logged
                        // as a warning and does not stop the scan.
                        if (oldNrow != -1 && oldNcol != -1)
                        {
                            if (oldNrow != nRow && oldNcol != nCol) sLogMessage += "  Warning: Number of columns and rows do not match the values in previous header." + System.Environment.NewLine;
                            else if (oldNrow != nRow) sLogMessage += "  Warning: Number of rows do not match the value in previous header." + System.Environment.NewLine;
                            else if (oldNcol != nCol) sLogMessage += "  Warning: Number of columns do not match the value in previous header." + System.Environment.NewLine;
                        }
                        oldNrow = nRow; oldNcol = nCol;

                        //Skipping Real Numbers
                        BinaryFile.BaseStream.Position += nNextBytesH[il];

                        il++;
                    } //end loop complete file
                    sLogMessage += "Reading header completed." + System.Environment.NewLine;
                }
                catch (System.Exception ex)
                {
                    // Any read error, such as the stream ending inside a record or an unknown
                    // budget code, ends the scan and makes the method return false.
                    sLogMessage += "Reading header NOT completed." + System.Environment.NewLine;
                    sLogMessage += "  " + ex + System.Environment.NewLine;
                    ok = false;
                }
            } //ok or not

            if (ok)
            {
                // For head and concentration files this is the highest 1-based layer number; for
                // budget files it is the largest layer count.
                nLay = inlayH.Max();

                // The positions in ntransU and textU are the indexes ReadValuesNextTimeStep looks
                // up, so the caller's values array must be sized to nText and nTran.
                ntransU = Math1D.DeleteRepeated(ntransH);
                nTran = ntransU.Length;

                textU = Math1D.DeleteRepeated(textH);
                nText = textU.Length;
            }
            else
            {
                // Resetting nHeaders to 0 also makes ReadValuesNextTimeStep read nothing after a
                // failed scan.
                nCol = 0; nRow = 0; nLay = 0; nTimeSteps = 0; nTran = 0; nText = 0; nHeaders = 0;
                kstpH = null; kperH = null; inlayH = null; ntransH = null; deltH = null; pertimH = null; totimH = null; textH = null;
                kstpU = null; kperU = null; ntransU = null; totimU = null; textU = null;
            }

            // The reader is closed here, so ReadValuesNextTimeStep opens its own when called with
            // 0.
            if (BinaryFile != null)
            {
                try { BinaryFile.Close(); }
                catch { }
            }

            return ok;
        } //end ReadHeader


        /// <summary>
        /// Reads all consecutive records that share the kstp/kper of record kHeaders0 into values.
        /// It returns the index of the first record of the next group, nHeaders at the end, or
        /// nHeaders + 1 after an error. Calls must run in sequence from 0, each passing back the
        /// last result, because the stream position carries over. Example: six records, two per
        /// step, return 2, 4 and 6 for calls with 0, 2 and 4.
        /// </summary>
        public int ReadValuesNextTimeStep(int kHeaders0, ref float[,,,,] values)
        {
            int kHeaders = kHeaders0;

            try
            {
                // Only the first call opens the file; later calls continue where the previous one
                // stopped.
                if (kHeaders0 == 0)
                {
                    BinaryFile = new System.IO.BinaryReader(new System.IO.FileStream(System.IO.Path.Combine(FilePath, FileName), System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite));
                }

                // The group test uses kstp/kper from the header scan, so the loop stops before
                // reading a record of the next group and leaves the stream at that record's start.
                while ((BinaryFile.BaseStream.Position < BinaryFileLength) && (kHeaders < nHeaders) && (kstpH[kHeaders0] == kstpH[kHeaders]) && (kperH[kHeaders0] == kperH[kHeaders]))
                {
                    string helpSlogMessage = "";

                    if (DataAreConcentrations)
                    {
                        float[,] m2D;
                        // true makes the reader consume the array and return 0 bytes to skip.
                        ModFlowBinaryFile.ReadUcnHeader(Precision, BinaryFile, out kstpH[kHeaders], out kperH[kHeaders], out ntransH[kHeaders], out totimH[kHeaders], out textH[kHeaders], out nCol, out nRow, out inlayH[kHeaders], out nNextBytesH[kHeaders], true, out m2D);
                        helpSlogMessage = textH[kHeaders] + ", kstp=" + kstpH[kHeaders].ToString("0") + ", kper=" + kperH[kHeaders].ToString("0") + ", ntrans=" + ntransH[kHeaders].ToString("0") + ", totim=" + totimH[kHeaders].ToString() + ", ncol=" + nCol.ToString("0") + ", nrow=" + nRow.ToString("0") + ", ilay=" + inlayH[kHeaders].ToString("0");

                        // values is indexed [label, transport step, layer, row, column], and the
                        // layer index is the record's 1-based layer number minus 1.
                        int indT = System.Array.IndexOf(textU, textH[kHeaders]);
                        int indTr = System.Array.IndexOf(ntransU, ntransH[kHeaders]);
                        for (int j = 0; j < nRow; j++)
                            for (int i = 0; i < nCol; i++)
                                values[indT, indTr, inlayH[kHeaders] - 1, j, i] = m2D[j, i];
                    }
                    else if (FileIsCbc == false)
                    {
                        float[,] m2D;
                        ModFlowBinaryFile.ReadModflowHeader(Precision, BinaryFile, out kstpH[kHeaders], out kperH[kHeaders], out pertimH[kHeaders], out totimH[kHeaders], out textH[kHeaders], out nCol, out nRow, out inlayH[kHeaders], out nNextBytesH[kHeaders], true, out m2D);
                        helpSlogMessage = textH[kHeaders] + ", kstp=" + kstpH[kHeaders].ToString("0") + ", kper=" + kperH[kHeaders].ToString("0") + ", pertimd=" + pertimH[kHeaders].ToString() + ", totimd=" + totimH[kHeaders].ToString() + ", ncol=" + nCol.ToString("0") + ", nrow=" + nRow.ToString("0") + ", ilay=" + inlayH[kHeaders].ToString("0");

                        // Head and drawdown files have no transport step, so the second index is
                        // always 0.
                        int indT = System.Array.IndexOf(textU, textH[kHeaders]);

                        for (int j = 0; j < nRow; j++)
                            for (int i = 0; i < nCol; i++)
                                values[indT, 0, inlayH[kHeaders] - 1, j, i] = m2D[j, i];
                    }
                    else
                    {
                        float[,,] m3D;
                        ModFlowBinaryFile.ReadCbcHeader(Precision, BinaryFile, out kstpH[kHeaders], out kperH[kHeaders], out deltH[kHeaders], out pertimH[kHeaders], out totimH[kHeaders], out textH[kHeaders], out nCol, out nRow, out inlayH[kHeaders], out iCodeH[kHeaders], out nNextBytesH[kHeaders], true, out m3D);
                        helpSlogMessage = textH[kHeaders] + ", kstp=" + kstpH[kHeaders].ToString("0") + ", kper=" + kperH[kHeaders].ToString("0") + ", deltd=" + deltH[kHeaders].ToString() + ", pertimd=" + pertimH[kHeaders].ToString() + ", totimd=" + totimH[kHeaders].ToString() + ", ncol=" + nCol.ToString("0") + ", nrow=" + nRow.ToString("0") + ", nlay=" + inlayH[kHeaders].ToString("0") + ", iCode=" + iCodeH[kHeaders].ToString("0");

                        // A budget record holds all its layers, so inlayH is the layer count here
                        // and each layer l of m3D goes to layer index l.
                        int indT = System.Array.IndexOf(textU, textH[kHeaders]);

                        for (int l = 0; l < inlayH[kHeaders]; l++)
                            for (int j = 0; j < nRow; j++)
                                for (int i = 0; i < nCol; i++)
                                    values[indT, 0, l, j, i] = m3D[l, j, i];
                    }

                    sLogMessage += helpSlogMessage + " - values read." + System.Environment.NewLine;

                    kHeaders++;
                } //end loop complete file
            }
            catch (System.Exception ex)
            {
                // nHeaders + 1 tells the caller that reading failed, and it also meets the close
                // condition below.
                sLogMessage += "Reading NOT completed." + System.Environment.NewLine;
                sLogMessage += "  " + ex + System.Environment.NewLine;
                kHeaders = nHeaders + 1;
            }

            // The reader is closed once the last record is consumed or after an error; otherwise
            // it stays open for the next call.
            if (kHeaders >= nHeaders && BinaryFile != null)
            {
                try { BinaryFile.Close(); }
                catch { }
            }

            return kHeaders;
        } //end ReadValuesNextTimeStep 


        /// <summary>
        /// Walks the whole file as budget records, first in single and then in double precision,
        /// and returns the first precision whose pass reaches the end of the stream without
        /// throwing, or 0. nHeaders returns the record count of the last pass tried. isCompact is
        /// set once a record with a negative layer count and a nonzero code is seen.
        /// </summary>
        private static int BudgetFilePrecision(string budgetFilename, out bool isCompact, out int nHeaders)
        {
            int tentativeValue = 0;
            isCompact = false;
            nHeaders = 0;

            System.IO.BinaryReader BudgetFile = null;
            if (System.IO.File.Exists(budgetFilename))
            {
                // Each pass reopens the file so it starts at byte 0; pass i reads reals of i * 4
                // bytes.
                for (int i = 1; i <= 2; i++)
                {
                    if (tentativeValue == 0)
                    {
                        int memSize = i * 4;
                        nHeaders = 0;
                        try
                        {
                            BudgetFile = new System.IO.BinaryReader(System.IO.File.Open(budgetFilename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite));
                            while (BudgetFile.BaseStream.Position < BudgetFile.BaseStream.Length)
                            {
                                nHeaders++;
                                int kStp = BudgetFile.ReadInt32();//kstp
                                int kPer = BudgetFile.ReadInt32();//kper
                                // ReadChars(16) decodes with the reader's default UTF-8 encoding,
                                // which takes 16 bytes for an ASCII label.
                                string description = new string(BudgetFile.ReadChars(16)).Trim();
                                int Ncol = BudgetFile.ReadInt32();
                                int Nrow = BudgetFile.ReadInt32();
                                int Nlay = BudgetFile.ReadInt32();
                                // A negative layer count marks a compact record, which carries an
                                // extra layout code and three reals; its absolute value is the
                                // number of layers.
                                int nlay = System.Math.Abs(Nlay);
                                // Implausible sizes throw into the catch below, so a pass whose
                                // offsets have drifted is rejected when it lands on such values.
                                if (Ncol < 1 || Nrow < 1)
                                { //Out of range
                                    throw new System.Exception();
                                }
                                if (Ncol > 100000000 || Nrow > 100000000 | nlay > 100000000)
                                { //very unwealty large data set
                                    throw new System.Exception();
                                }
                                if (Ncol * Nrow > 100000000 || Ncol * nlay > 100000000 || Nrow * nlay > 100000000)
                                { //very unwealty large data set
                                    throw new System.Exception();
                                }
                                // Non-compact records carry no code and are treated as code 0.
                                int iCode = Nlay > 0 ? ICODE_0_NOT_SPECIFIED : BudgetFile.ReadInt32();
                                if (iCode != ICODE_0_NOT_SPECIFIED)
                                {
                                    isCompact = true;
                                    // delt, pertim and totim are only read to advance the stream;
                                    // they take 12 bytes in single and 24 in double precision.
                                    switch (i)
                                    {
                                        case 1:
                                            float delt = BudgetFile.ReadSingle();
                                            float pertim = BudgetFile.ReadSingle();
                                            float totim = BudgetFile.ReadSingle();
                                            break;
                                        case 2:
                                            double delt2 = BudgetFile.ReadDouble();
                                            double pertim2 = BudgetFile.ReadDouble();
                                            double totim2 = BudgetFile.ReadDouble();
                                            break;
                                    }
                                }
                                // Codes 0 and 1 are full 3-D arrays: 3 layers of 10 x 10 cells in
                                // single precision skip 3*10*10*4 = 1200 bytes.
                                if (iCode == ICODE_0_NOT_SPECIFIED || iCode == ICODE_1_GRID_3D)
                                {
                                    BudgetFile.BaseStream.Position += nlay * Ncol * Nrow * memSize;
                                }
                                else
                                {
                                    int nList;
                                    if (iCode == ICODE_2_SIMPLE_LIST)
                                    {
                                        nList = BudgetFile.ReadInt32();
                                        // Code 2 is a list of nList entries, each a 4-byte cell
                                        // number plus one real. Example: 10 entries in single
                                        // precision skip 10*(4+4) = 80 bytes.
                                        BudgetFile.BaseStream.Position += nList * (4 + memSize);
                                    }
                                    else if (iCode == ICODE_3_GRID_2D_PAIR)
                                    {
                                        // Code 3 holds an integer layer array and then a real
                                        // array over one layer: 10 x 10 cells in double precision
                                        // skip 100*(4+8) = 1200 bytes.
                                        BudgetFile.BaseStream.Position += Ncol * Nrow * (4 + memSize);
                                    }
                                    else if (iCode == ICODE_4_GRID_2D_SINGLE)
                                    {
                                        // Code 4 holds one layer of reals and nothing else.
                                        BudgetFile.BaseStream.Position += Ncol * Nrow * memSize;
                                    }
                                    else if (iCode == ICODE_5_LIST_WITH_AUX)
                                    {
                                        // Code 5 gives a value count aux, then aux - 1 labels of
                                        // 16 characters, then nList entries of a 4-byte cell
                                        // number and aux reals. With aux 3 in single precision, 2
                                        // labels are read and each entry takes 4 + 3*4 = 16 bytes.
                                        int aux = BudgetFile.ReadInt32();
                                        int naux = aux - 1;
                                        for (int j = 0; j < naux; j++)
                                        {
                                            string auxText = new string(BudgetFile.ReadChars(16));
                                        }
                                        nList = BudgetFile.ReadInt32();
                                        BudgetFile.BaseStream.Position += nList * (4 + memSize * (1 + naux));
                                    }
                                    else
                                    {
                                        // Any other code fails this pass.
                                        throw new System.Exception();
                                    }
                                }
                            }
                            // Reached only after the loop ends, which also happens when a skip
                            // pushes the position past the end of the stream.
                            tentativeValue = i;
                        }
                        catch { }//generate an error if not appopriate and continue the loop 
                        finally
                        {
                            // The reader is closed whether or not the pass succeeded, before the
                            // next pass reopens the file.
                            if (BudgetFile != null)
                            {
                                try { BudgetFile.Close(); }
                                catch { }
                            }
                        }
                    }
                }
            }
            return tentativeValue;
        } //end BudgetFilePrecision


        /// <summary>
        /// Tries single and then double precision on a head, drawdown or concentration file, and
        /// last double precision with the transport header of a concentration file. A
        /// precision is accepted once two records parse in a row, or once one record parses and
        /// ends exactly at the end of the file. It returns 0 when neither precision fits.
        /// </summary>
        private static int BinaryDataFilePrecision(string filename, out string identifier, out int nHeaders)
        {
            // Holds the accepted precision, 1 or 2; the third pass also yields 2 because its reals
            // are doubles.
            int Set = 0;
            identifier = "";
            nHeaders = 0;

            int ncol, nrow, ilay, kstp, kper;
            float pertim2, totim2;
            double pertim3, totim3;

            System.IO.BinaryReader BinaryFile = null;
            if (System.IO.File.Exists(filename))
            {
                // Pass 3 is double precision with the transport header: ntrans, kstp, kper and one
                // time value, 4 bytes less than a head record's kstp, kper and two time values.
                for (int i = 1; i <= 3; i++)//single, double, double transport precision
                {
                    if (Set == 0)
                    {
                        nHeaders = 0;
                        try
                        {
                            // Min(i, 2) * 4 gives 4, 8 and 8 bytes for passes 1, 2 and 3.
                            int memSize = System.Math.Min(i, 2) * 4; int nHeadersRead = 0;
                            BinaryFile = new System.IO.BinaryReader(System.IO.File.Open(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite));
                            while (BinaryFile.BaseStream.Position < BinaryFile.BaseStream.Length)
                            {
                                // Counts each record started, including one that then fails, and
                                // is reset at the start of every pass.
                                nHeaders++;

                                // Each check throws on an implausible value so the catch ends the
                                // pass; kstp and kper must lie between 1 and 100000000.
                                kstp = BinaryFile.ReadInt32(); if (!validDimension(kstp)) throw new System.Exception();
                                kper = BinaryFile.ReadInt32(); if (!validDimension(kper)) throw new System.Exception();
                                //pertimd
                                switch (i)
                                {
                                    case 1:
                                        pertim2 = BinaryFile.ReadSingle();
                                        // Only totim is checked in single precision; a negative
                                        // total time rejects the pass.
                                        totim2 = BinaryFile.ReadSingle(); if (totim2 < 0) throw new System.Exception();
                                        break;
                                    case 2:
                                        pertim3 = BinaryFile.ReadDouble(); if (pertim3 < 0) throw new System.Exception();
                                        totim3 = BinaryFile.ReadDouble(); if (totim3 < 0) throw new System.Exception();
                                        break;
                                    case 3:
                                        // The leading integer of a transport header is held to the
                                        // same range as kstp.
                                        if (!validDimension(BinaryFile.ReadInt32())) throw new System.Exception();
                                        totim3 = BinaryFile.ReadDouble(); if (totim3 < 0) throw new System.Exception();
                                        break;
                                }

                                // A label other than head, drawdown or concentration, compared
                                // case-insensitively, ends the pass.
                                identifier = new string(BinaryFile.ReadChars(16)).Trim(); if (!validDatasetIdentifier(identifier)) throw new System.Exception();
                                ncol = BinaryFile.ReadInt32(); if (!validDimension(ncol)) throw new System.Exception();
                                nrow = BinaryFile.ReadInt32(); if (!validDimension(nrow)) throw new System.Exception();
                                // The layer value may be negative but not 0, and must lie within
                                // ±100000000.
                                ilay = BinaryFile.ReadInt32(); if (ilay > 100000000 || ilay < -100000000 || ilay == 0) throw new System.Exception();
                                // One layer of ncol * nrow reals follows each header; 50 x 40
                                // cells in double precision skip 16000 bytes.
                                BinaryFile.BaseStream.Position += ncol * nrow * memSize;//Skipping Real Numbers
                                nHeadersRead++;

                                // Set is assigned inside the loop, so a record that fails after
                                // this point ends the pass but keeps the precision already
                                // accepted.
                                if (nHeadersRead > 1 || BinaryFile.BaseStream.Position == BinaryFile.BaseStream.Length)
                                {
                                    Set = System.Math.Min(i, 2);
                                }

                            }
                        }
                        catch { }//generates an error if not appopriate and continue the loop
                        finally
                        {
                            // Setting the reader back to null keeps a later pass whose File.Open
                            // throws from closing this reader a second time.
                            if (BinaryFile != null)
                            {
                                try { BinaryFile.Close(); }
                                catch { }
                                BinaryFile = null;
                            }
                        }
                    }
                }//for i = single or double precision
            }

            return Set;
        } //end BinaryDataFilePrecision


        /// <summary>
        /// Trims and lowercases the label itself, so callers may pass it with padding and in any
        /// case.
        /// </summary>
        static bool validDatasetIdentifier(string identifier)
        {
            string helpIdentifier = identifier.ToLower().Trim();
            return (helpIdentifier == "head" || helpIdentifier == "drawdown" || helpIdentifier == "concentration");
        }


        /// <summary>
        /// Accepts 1 to 100000000 inclusive.
        /// </summary>
        static bool validDimension(int dim)
        {
            if (dim < 1)
                return false;
            else if (dim > 100000000)
                return false; //very wealthy dimension
            else
                return true;
        }


        /// <summary>
        /// Reads one head-layout header: kstp, kper, pertim and totim in the given precision, a
        /// 16-character label, ncol, nrow and ilay. With okReadM2D it also reads the ncol * nrow
        /// reals into m2D and reports 0 bytes to skip; otherwise the stream is left at the data and
        /// nNextBytes gives its size. Double values are narrowed to float.
        /// </summary>
        static void ReadModflowHeader(int precision, System.IO.BinaryReader br, out int kstp, out int kper, out float pertim, out float totim, out string text, out int ncol, out int nrow, out int ilay, out long nNextBytes, bool okReadM2D, out float[,] m2D)
        {
            //Real (single or double precision) numbers of the actual array
            pertim = 0; totim = 0;
            kstp = br.ReadInt32();//kstp
            kper = br.ReadInt32();//kper
            switch (precision)
            {
                case 1:
                    pertim = br.ReadSingle();
                    totim = br.ReadSingle();
                    break;
                case 2:
                    pertim = (float)br.ReadDouble();
                    totim = (float)br.ReadDouble();
                    break;
            }

            text = new string(br.ReadChars(16)).Trim();
            ncol = br.ReadInt32();
            nrow = br.ReadInt32();
            ilay = br.ReadInt32();
            int memSize = precision * 4;
            // 50 columns and 40 rows in single precision give 50*40*4 = 8000 bytes.
            nNextBytes = okReadM2D ? 0 : ncol * nrow * memSize;

            //Real numbers of the actual array
            m2D = new float[nrow, ncol];
            if (okReadM2D)
            {
                if (precision == 1)
                {
                    // The file stores a layer row by row with columns varying fastest, which
                    // matches m2D's [row, column] order.
                    for (int i = 0; i < nrow; i++)
                    {
                        for (int j = 0; j < ncol; j++)
                            m2D[i, j] = br.ReadSingle();
                    }
                }
                else if (precision == 2)
                {
                    for (int i = 0; i < nrow; i++)
                    {
                        for (int j = 0; j < ncol; j++)
                            m2D[i, j] = System.Convert.ToSingle(br.ReadDouble());
                    }
                }
            }
        } //end ReadModflowHeader


        /// <summary>
        /// Works like the head-layout reader, but the header starts with ntrans and holds only one
        /// time value, totim, before the label, so there is no pertim.
        /// </summary>
        static void ReadUcnHeader(int precision, System.IO.BinaryReader br, out int kstp, out int kper, out int ntrans, out float totim, out string text, out int ncol, out int nrow, out int ilay, out long nNextBytes, bool okReadM2D, out float[,] m2D)
        {
            //Real (single or double precision) numbers of the actual array
            totim = 0;            
            ntrans = br.ReadInt32();//ntrans    
            kstp = br.ReadInt32();//kstp
            kper = br.ReadInt32();//kper
            switch (precision)
            {
                case 1:
                    totim = br.ReadSingle();
                    break;
                case 2:
                    totim = (float)br.ReadDouble();
                    break;
            }
            text = new string(br.ReadChars(16)).Trim();
            ncol = br.ReadInt32();
            nrow = br.ReadInt32();
            ilay = br.ReadInt32();
            int memSize = precision * 4;
            nNextBytes = okReadM2D ? 0 : ncol * nrow * memSize;

            //Real numbers of the actual array
            m2D = new float[nrow, ncol];
            if (okReadM2D)
            {
                if (precision == 1)
                {
                    for (int i = 0; i < nrow; i++)
                    {
                        for (int j = 0; j < ncol; j++)
                            m2D[i, j] = br.ReadSingle();
                    }
                }
                else if (precision == 2)
                {
                    for (int i = 0; i < nrow; i++)
                    {
                        for (int j = 0; j < ncol; j++)
                            m2D[i, j] = System.Convert.ToSingle(br.ReadDouble());
                    }
                }
            }
        } //end ReadUcnHeader
 

        /// <summary>
        /// Reads one budget header: kstp, kper, label, ncol, nrow and a signed layer count. A
        /// negative count adds a layout code and delt, pertim and totim, while a non-compact record
        /// leaves all three times at 0. With okReadM3D it then reads the data into m3D by layout;
        /// otherwise nNextBytes gives the bytes to skip, not counting list lengths and labels
        /// already consumed here.
        /// </summary>
        static void ReadCbcHeader(int precision, System.IO.BinaryReader br, out int kstp, out int kper, out float delt, out float pertim, out float totim, out string text, out int ncol, out int nrow, out int nlay, out int iCode, out long nNextBytes, bool okReadM3D, out float[,,] m3D)
        {
            delt = 0;
            pertim = 0;
            totim = 0;

            kstp = br.ReadInt32();//kstp
            kper = br.ReadInt32();//kper
            text = new string(br.ReadChars(16)).Trim();
            ncol = br.ReadInt32();
            nrow = br.ReadInt32();
            int Nlay = br.ReadInt32();
            nlay = System.Math.Abs(Nlay);
            // Only a negative layer count is followed by a code; otherwise code 0 is assumed and
            // no times are read.
            iCode = Nlay > 0 ? ICODE_0_NOT_SPECIFIED : br.ReadInt32();

            if (iCode != ICODE_0_NOT_SPECIFIED)
            {
                switch (precision)
                {
                    case 1:
                        delt = br.ReadSingle();
                        pertim = br.ReadSingle();
                        totim = br.ReadSingle();
                        break;
                    case 2:
                        delt = (float)br.ReadDouble();
                        pertim = (float)br.ReadDouble();
                        totim = (float)br.ReadDouble();
                        break;
                }
            }
            nNextBytes = 0;

            // Cells that a list layout does not name keep 0.
            m3D = new float[nlay, nrow, ncol];
            int memSize = precision * 4;

            if (iCode == ICODE_0_NOT_SPECIFIED || iCode == ICODE_1_GRID_3D)
            { //No auxillary data
                // 2 layers of 10 x 20 cells in double precision give 2*10*20*8 = 3200 bytes.
                nNextBytes = okReadM3D ? 0 : nlay * ncol * nrow * memSize;                
  
                if (okReadM3D)
                {
                    //Real numbers of the actual array
                    if (precision == 1)
                    {
                        for (int iLay = 0; iLay < nlay; iLay++)
                            for (int i = 0; i < nrow; i++)
                                for (int j = 0; j < ncol; j++)
                                    m3D[iLay, i, j] = br.ReadSingle();
                    }
                    else if (precision == 2)
                    {
                        for (int iLay = 0; iLay < nlay; iLay++)
                            for (int i = 0; i < nrow; i++)
                                for (int j = 0; j < ncol; j++)
                                    m3D[iLay, i, j] = System.Convert.ToSingle(br.ReadDouble());
                    }
                }
            }
            else
            { //Some auxillary data
                if (iCode == ICODE_2_SIMPLE_LIST)
                {//compact data structure
                    // nList is read even when values are skipped, because it belongs to the header
                    // and is not counted in nNextBytes.
                    int nList = br.ReadInt32();
                    nNextBytes = okReadM3D ? 0 : nList * (4 + memSize);//Skipping Real numbers and NODES/ICELLs 

                    int kl, kr, kc;
                    if (okReadM3D)
                    {
                        if (precision == 1)
                        {
                            for (int iList = 0; iList < nList; iList++)
                            {
                                int node = br.ReadInt32();
                                // Each entry is a 1-based cell number followed by one real;
                                // GetKrKc turns the number into layer, row and column.
                                GetKrKc(node, nlay, nrow, ncol, out kl, out kr, out kc);
                                m3D[kl, kr, kc] = br.ReadSingle();
                            }
                        }
                        else if (precision == 2)
                        {
                            for (int iList = 0; iList < nList; iList++)
                            {
                                int node = br.ReadInt32();
                                GetKrKc(node, nlay, nrow, ncol, out kl, out kr, out kc);
                                m3D[kl, kr, kc] = System.Convert.ToSingle(br.ReadDouble());
                            }
                        }
                    }
                }
                else if (iCode == ICODE_3_GRID_2D_PAIR)
                {
                    nNextBytes = okReadM3D ? 0 : ncol * nrow * (4 + memSize);//Skipping Real numbers and layer numbers

                    int iCell, il;
                    if (okReadM3D)
                    {
                        // The whole layer array comes first, then the whole value array.
                        int[,] layers = new int[nrow, ncol];
                        for (int i = 0; i < nrow; i++)
                            for (int j = 0; j < ncol; j++)
                                layers[i, j] = br.ReadInt32();
                        if (precision == 1)
                        {
                            for (int i = 0; i < nrow; i++)
                                for (int j = 0; j < ncol; j++)
                                {
                                    // Layer numbers are 1-based and clamped into 0 .. nlay-1: a 0
                                    // goes to index 0, and 7 with nlay 3 goes to index 2.
                                    iCell = layers[i, j];
                                    il = iCell - 1;
                                    if (il < 0)
                                    {
                                        il = 0;
                                    }
                                    else if (il > nlay - 1)
                                    {
                                        il = nlay - 1;
                                    }
                                    m3D[il, i, j] = br.ReadSingle();
                                }
                        }
                        else if (precision == 2)
                        {
                            for (int i = 0; i < nrow; i++)
                                for (int j = 0; j < ncol; j++)
                                {
                                    iCell = layers[i, j] - 1;
                                    il = iCell;
                                    if (il < 0)
                                    {
                                        il = 0;
                                    }
                                    else if (il > nlay - 1)
                                    {
                                        il = nlay - 1;
                                    }
                                    m3D[il, i, j] = System.Convert.ToSingle(br.ReadDouble());
                                }
                        }
                    }
                }
                else if (iCode == ICODE_4_GRID_2D_SINGLE)
                {
                    nNextBytes = okReadM3D ? 0 : ncol * nrow * memSize;//Skipping Real numbers                   

                    if (okReadM3D)
                    {
                        // Code 4 carries no layer information, so all values go to layer index 0.
                        int il = 0;
                        if (precision == 1)
                        {
                            for (int i = 0; i < nrow; i++)
                                for (int j = 0; j < ncol; j++)
                                    m3D[il, i, j] = br.ReadSingle();
                        }
                        else if (precision == 2)
                        {
                            for (int i = 0; i < nrow; i++)
                                for (int j = 0; j < ncol; j++)
                                    m3D[il, i, j] = System.Convert.ToSingle(br.ReadDouble());
                        }
                    }
                }
                else if (iCode == ICODE_5_LIST_WITH_AUX)
                {//list with Auxillary variables
                    // aux counts the reals per entry; its aux - 1 labels are read and discarded so
                    // the stream reaches nList even when values are skipped.
                    int aux = br.ReadInt32();
                    int nauxM = aux - 1;
                    for (int j = 0; j < nauxM; j++)
                    {
                        string auxText = new string(br.ReadChars(16));
                    }
                    int nList = br.ReadInt32();
                    nNextBytes = okReadM3D ? 0 : nList * (4 + memSize * (1 + nauxM));

                    int kl, kr, kc;
                    float auxReal;
                    if (okReadM3D)
                    {
                        if (precision == 1)
                        {
                            for (int iList = 0; iList < nList; iList++)
                            {
                                int node = br.ReadInt32();
                                GetKrKc(node, nlay, nrow, ncol, out kl, out kr, out kc);
                                // Each entry has 1 + nauxM reals; only the first is stored, and
                                // the rest are read just to advance the stream.
                                for (int j = 0; j <= nauxM; j++)
                                {
                                    auxReal = br.ReadSingle();
                                    if (j == 0) m3D[kl, kr, kc] = auxReal;
                                }
                            }
                        }
                        else if (precision == 2)
                        {
                            for (int iList = 0; iList < nList; iList++)
                            {
                                int node = br.ReadInt32();
                                GetKrKc(node, nlay, nrow, ncol, out kl, out kr, out kc);
                                for (int j = 0; j <= nauxM; j++)
                                {
                                    auxReal = (float)br.ReadDouble();
                                    if (j == 0) m3D[kl, kr, kc] = auxReal;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // An unknown code throws, which ends the header scan or the time-step read
                    // through their catch blocks.
                    throw new System.Exception();
                }
            }

        } //ReadCbcHeader


        /// <summary>
        /// Converts a 1-based cell number n into 0-based layer, row and column, with columns
        /// varying fastest. With nrow 2 and ncol 3, n 4 gives kl 0, help 4, kr 1, kc 0. n 6 first
        /// gives kl 1, kr 0, kc -1, which the borrow below turns into kl 0, kr 1, kc 2, the last
        /// cell of the first layer.
        /// </summary>
        static void GetKrKc(int n, int nlay, int nrow, int ncol, out int kl, out int kr, out int kc)
        {
            kl = n / (nrow * ncol);
            int help = n - kl * nrow * ncol;
            kr = help / ncol;
            kc = help - kr * ncol - 1;
            // kc of -1 means n fell on the last column of the previous row, so the column wraps to
            // ncol-1 and the row drops by one, and the layer drops too when the row wraps.
            if (kc < 0)
            {
                kc = kc + ncol;
                kr = kr - 1;
                if (kr < 0)
                {
                    kr = kr + nrow;
                    kl = kl - 1;
                }
            }
            // For an out-of-range result only kr is replaced; kl and kc keep their computed
            // values.
            if (kl < 0 || kl > nlay - 1 || kr < 0 || kr > nrow - 1 || kc < 0 || kc > ncol - 1)
            {
                kr = 1;//Fluid sources or sinks
            }
        }

    } //end class ModFlowBinaryFile  
}
