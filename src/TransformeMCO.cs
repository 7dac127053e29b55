/*
 * Rewrites fixed-width text records from one layout to another by copying character ranges to new
 * positions, inserting constant codes and widening some fields with spaces. Each file method opens
 * an input, an output and a log file in the system default encoding. It reads the input line by
 * line and picks a branch from the line's length or first character. It reports lines read,
 * converted, rejected and ignored through out parameters, and logs rejected lines with their line
 * number. The header lines each method writes have the length, or the type code, that the same
 * method copies through unchanged.
 */
using System;
using System.Text;

namespace TransposeMCO
{
    public class TransformeMCO
    {
        /// <summary>
        /// Result of Transpose111vers113: KO whenever building the output line threw, OK otherwise.
        /// </summary>
        public enum eTypeErreur
        {
            OK,
            KO
        }

        /// <summary>
        /// All members are static, so an instance carries no state.
        /// </summary>
        public TransformeMCO()
        {
        }
        /// <summary>
        /// Appends one entry (line number and the line in brackets) to sFichier. The file is opened
        /// in append mode and closed on every call, so repeated calls add to it rather than replace
        /// it.
        /// </summary>
        private static void doLog(int iNumLigne, string sLigne, string sFichier)
        {
            System.IO.StreamWriter oErreur = new System.IO.StreamWriter(sFichier, true, System.Text.Encoding.Default);
            oErreur.WriteLine("Ligne n°" + iNumLigne.ToString() + " [" + sLigne + "]");
            oErreur.Close();

        }



        /// <summary>
        /// Builds the 113 form of a 111 line. Constants "113" and "013" replace positions 9-11 and
        /// 24-26, the 7-character key at 27-33 widens to 20, and cptRum goes in as a 10-wide number
        /// after the next 20 characters. Positions 67-68 and 71 are dropped, and two spaces come
        /// before the tail from 101 on. The input needs at least 101 characters, and the output is
        /// 22 characters longer.
        /// </summary>
        public static eTypeErreur Transpose111vers113(string sLigneIn, out string sLigneOut, int cptRum, bool bCadrageGauche)
        {
            // Set before the try, so the out parameter holds an empty string when a Substring call
            // throws.
            sLigneOut = "";
            try
            {
                System.Text.StringBuilder sbLigneOut = new System.Text.StringBuilder("");
                sbLigneOut.Append(sLigneIn.Substring(0, 9));
                sbLigneOut.Append("113");
                sbLigneOut.Append(sLigneIn.Substring(12, 3));
                sbLigneOut.Append(sLigneIn.Substring(15, 9));
                sbLigneOut.Append("013");
                // A key such as ABC1234 becomes ABC1234 plus 13 spaces when bCadrageGauche is
                // true, or 13 spaces plus ABC1234 otherwise; the field is 20 wide either way.
                if (bCadrageGauche)
                {
                    sbLigneOut.Append(sLigneIn.Substring(27, 7).PadRight(20, ' '));
                }
                else
                {
                    sbLigneOut.Append(sLigneIn.Substring(27, 7).PadLeft(20, ' '));
                }
                sbLigneOut.Append(sLigneIn.Substring(34, 20));
                // Right-aligned in 10: cptRum 3 gives nine spaces then 3.
                sbLigneOut.Append(cptRum.ToString().PadLeft(10, ' '));
                sbLigneOut.Append(sLigneIn.Substring(54, 13));
                sbLigneOut.Append(sLigneIn.Substring(69, 2));
                sbLigneOut.Append(sLigneIn.Substring(72, 29));
                sbLigneOut.Append("  ");
                // Copies everything after position 100. A line of exactly 101 characters adds
                // nothing here, and a shorter one throws.
                sbLigneOut.Append(sLigneIn.Substring(101, sLigneIn.Length - 101));
                sLigneOut = sbLigneOut.ToString();
            }
            catch (Exception)
            {
                // Any exception, including out-of-range Substring or a null sLigneIn, becomes KO
                // with sLigneOut left empty.
                return eTypeErreur.KO;
            }
            return eTypeErreur.OK;
        }

        /// <summary>
        /// Converts 111 lines to the 113 layout, numbering them within each run of the same key at
        /// 27-33. The output and log files are overwritten. A file that cannot be opened makes the
        /// method throw, while problems on a single line are logged and counted.
        /// </summary>
        public static bool bTransposeFichierRSS111vers113(string sFichierIn, string sFichierOut, string sFichierLog, out int iNbLues, out int iNbOK, out int iNbKO, out int iNbIgnorees, bool bCadrageGauche)
        {
            iNbLues = 0;
            iNbOK = 0;
            iNbKO = 0;
            iNbIgnorees = 0;
            // Sequence number handed to Transpose111vers113. It resets to 1 on a key change or a
            // 113 line and rises after each 111 line.
            int cptRum = 1;
            string sLigneIn = "";
            // Key of the current group. It starts empty, so the first data line always resets
            // cptRum.
            string sRum = "";
            string sLigneOut = "";
            using System.IO.StreamReader oIn = new System.IO.StreamReader(sFichierIn, System.Text.Encoding.Default);
            using System.IO.StreamWriter oOut = new System.IO.StreamWriter(sFichierOut, false, System.Text.Encoding.Default);
            using System.IO.StreamWriter oLog = new System.IO.StreamWriter(sFichierLog, false, System.Text.Encoding.Default);
            while ((sLigneIn = oIn.ReadLine()) != null)
            {
                try
                {
                    iNbLues++;
                    // Empty lines are dropped from the output.
                    if (sLigneIn.Length == 0)
                    {
                        iNbIgnorees++;
                    }
                    else if (iNbLues == 1 && sLigneIn.Length == 57)
                    {
                        // Only the first physical line can be taken as this 57-character header,
                        // because iNbLues has already been incremented. If the first line is
                        // blank, no header is recognised afterwards.
                        oOut.WriteLine(sLigneIn);
                        iNbOK++;
                    }
                    else if (sLigneIn.Substring(9, 3) == "113")
                    {
                        // Lines already of type 113 are copied unchanged and counted as ignored.
                        // cptRum restarts, so the next 111 line gets 1 even if it shares the
                        // previous key.
                        oOut.WriteLine(sLigneIn);
                        cptRum = 1;
                        iNbIgnorees++;
                    }
                    else
                    {
                        // The key is tracked for every remaining line, including those later
                        // rejected for another type. Example: three 111 lines with key K get 1, 2
                        // and 3; a following line with key L gets 1.
                        if (sRum != sLigneIn.Substring(27, 7))
                        {
                            sRum = sLigneIn.Substring(27, 7);
                            cptRum = 1;
                        }
                        if (sLigneIn.Substring(9, 3) == "111")
                        {
                            // A failed conversion writes nothing to the output.
                            if (Transpose111vers113(sLigneIn, out sLigneOut, cptRum, bCadrageGauche) == eTypeErreur.OK)
                            {
                                oOut.WriteLine(sLigneOut);
                                iNbOK++;
                            }
                            else
                            {
                                oLog.WriteLine("Ligne n°" + iNbLues.ToString() + " : erreur de format [" + sLigneIn + "]");
                                iNbKO++;
                            }
                            // Incremented even when conversion failed, so a rejected 111 line
                            // still uses up a number in its group.
                            cptRum++;
                        }
                        else
                        {
                            // Any type other than 111 or 113 is rejected.
                            oLog.WriteLine("Ligne n°" + iNbLues.ToString() + " : erreur de format [" + sLigneIn + "]");
                            iNbKO++;
                        }
                    }
                }
                catch (Exception)
                {
                    // Reached when a line is too short for the tests above: under 12 characters
                    // for the type check, or under 34 for the key.
                    oLog.WriteLine("Ligne n°" + iNbLues.ToString() + " : erreur de format [" + sLigneIn + "]");
                    iNbKO++;
                }
            }
            oIn.Close();
            oOut.Close();
            oLog.Close();
            // Returns true once the loop ends; the outcome is reported only through the counters
            // and the log.
            return true;
        }

        /// <summary>
        /// Converts A, C and M records. Each 142-character A line is rebuilt, and its number at
        /// 10-18 is written into the C and M lines that follow. A 136-character A line switches to
        /// copy mode, and every line up to the next 142-character A line is then written unchanged
        /// and counted as ignored.
        /// </summary>
        public static bool TransposeRSFACE(string sFichier, string sFichierOut, string sFichierLog, out int iNbLues, out int iNbOK, out int iNbKO, out int iNbIgnorees)
        {
            iNbLues = 0;
            iNbOK = 0;
            iNbKO = 0;
            iNbIgnorees = 0;
            System.Text.StringBuilder sbRSFACE;
            string sLigne = "";
            using System.IO.StreamReader oIn = new System.IO.StreamReader(sFichier, System.Text.Encoding.Default);
            using System.IO.StreamWriter oOut = new System.IO.StreamWriter(sFichierOut, false, System.Text.Encoding.Default);
            using System.IO.StreamWriter oLog = new System.IO.StreamWriter(sFichierLog, false, System.Text.Encoding.Default);
            // Number of the latest converted A line. It is empty until one is seen, which gives
            // nine spaces in C and M lines.
            string sNumRSF = "";
            // True while lines are being converted. It starts true, so C and M lines before any A
            // line are still converted.
            bool bTraiteCe = true;
            while ((sLigne = oIn.ReadLine()) != null)
            {
                try
                {
                    iNbLues++;
                    if (sLigne.Length == 0)
                    {
                        iNbIgnorees++;
                    }
                    else if (sLigne.StartsWith("A") && sLigne.Length == 142)
                    {
                        // A new group starts, so conversion resumes even after a 136-character A
                        // line switched it off.
                        bTraiteCe = true;
                        sbRSFACE = new System.Text.StringBuilder();
                        // The output is 0-9, 19, 20-33, "XY", 34-36, the number from 10-18, a
                        // space, 37-41 and 51-141, with 42-50 dropped. The result is 136
                        // characters, the length the next branch copies unchanged.
                        sbRSFACE.Append(sLigne.Substring(0, 10));
                        sbRSFACE.Append(sLigne.Substring(19, 1));
                        sbRSFACE.Append(sLigne.Substring(20, 14));
                        sbRSFACE.Append("XY");
                        sbRSFACE.Append(sLigne.Substring(34, 3));
                        sbRSFACE.Append(sLigne.Substring(10, 9));
                        sNumRSF = sLigne.Substring(10, 9);
                        sbRSFACE.Append(" ");
                        sbRSFACE.Append(sLigne.Substring(37, 5));
                        sbRSFACE.Append(sLigne.Substring(51, 91));
                        oOut.WriteLine(sbRSFACE);
                        iNbOK++;
                    }
                    // Lignes A en retour
                    else if (sLigne.StartsWith("A") && sLigne.Length == 136)
                    {
                        // Turns conversion off for the following lines until the next
                        // 142-character A line.
                        bTraiteCe = false;
                        oOut.WriteLine(sLigne);
                        iNbIgnorees++;
                    }
                    else if (!bTraiteCe)
                    {
                        // In copy mode any non-empty line is written unchanged, whatever its first
                        // letter.
                        oOut.WriteLine(sLigne);
                        iNbIgnorees++;
                    }
                    else if (sLigne.StartsWith("C"))
                    {
                        // Positions 10-16 are dropped, and "XY" plus the nine-wide group number go
                        // in after 30-32. Two spaces follow 33-38, and a 100-character line yields
                        // 110 characters.
                        sbRSFACE = new System.Text.StringBuilder();
                        sbRSFACE.Append(sLigne.Substring(0, 10));
                        sbRSFACE.Append(sLigne.Substring(17, 13));
                        sbRSFACE.Append("XY");
                        sbRSFACE.Append(sLigne.Substring(30, 3));
                        sbRSFACE.Append(sNumRSF.PadLeft(9, ' '));
                        sbRSFACE.Append(sLigne.Substring(33, 6));
                        sbRSFACE.Append("  ");
                        sbRSFACE.Append(sLigne.Substring(39, 13));
                        // Each of these numeric fields gains one leading space, so for example a
                        // 2-character value becomes 3 characters. The last field keeps its width
                        // of 7. The input must be at least 100 characters long, otherwise the
                        // line is logged and counted as rejected.
                        sbRSFACE.Append(sLigne.Substring(52, 2).PadLeft(3, ' '));
                        sbRSFACE.Append(sLigne.Substring(54, 15));
                        sbRSFACE.Append(sLigne.Substring(69, 7).PadLeft(8, ' '));
                        sbRSFACE.Append(sLigne.Substring(76, 3));
                        sbRSFACE.Append(sLigne.Substring(79, 7).PadLeft(8, ' '));
                        sbRSFACE.Append(sLigne.Substring(86, 7).PadLeft(8, ' '));
                        sbRSFACE.Append(sLigne.Substring(93, 7).PadLeft(7, ' '));
                        oOut.WriteLine(sbRSFACE);
                        iNbOK++;
                    }
                    else if (sLigne.StartsWith("M"))
                    {
                        // Same header as C lines, then 33-37 and 38-99 as they are. It needs at
                        // least 100 characters and yields 104.
                        sbRSFACE = new System.Text.StringBuilder();
                        sbRSFACE.Append(sLigne.Substring(0, 10));
                        sbRSFACE.Append(sLigne.Substring(17, 13));
                        sbRSFACE.Append("XY");
                        sbRSFACE.Append(sLigne.Substring(30, 3));
                        sbRSFACE.Append(sNumRSF.PadLeft(9, ' '));
                        sbRSFACE.Append(sLigne.Substring(33, 5));
                        sbRSFACE.Append(sLigne.Substring(38, 62));
                        oOut.WriteLine(sbRSFACE);
                        iNbOK++;
                    }
                    else
                    {
                        // Any other line while converting, including A lines of other lengths, is
                        // rejected.
                        iNbKO++;
                        oLog.WriteLine("Ligne n°" + iNbLues.ToString() + " : format non pris en compte [" + sLigne + "]");
                    }
                }
                catch (Exception)
                {
                    // Lines too short for their Substring calls end up here. Nothing was written
                    // for them, since each branch writes only after its line is built.
                    iNbKO++;
                    oLog.WriteLine("Ligne n°" + iNbLues.ToString() + " : transposition impossible [" + sLigne + "]");
                }
            }
            oOut.Close();
            oIn.Close();
            oLog.Close();
            return true;
        }

        public static bool TransposeRSF(string sFichier, string sFichierOut, string sFichierLog, out int iNbLues, out int iNbOK, out int iNbKO, out int iNbIgnorees, bool bCadrageGauche)
        {
            iNbLues = 0;
            iNbOK = 0;
            iNbKO = 0;
            iNbIgnorees = 0;
            System.Text.StringBuilder sbRSF;
            string sLigne = "";
            using System.IO.StreamReader oIn = new System.IO.StreamReader(sFichier, System.Text.Encoding.Default);
            using System.IO.StreamWriter oOut = new System.IO.StreamWriter(sFichierOut, false, System.Text.Encoding.Default);
            using System.IO.StreamWriter oLog = new System.IO.StreamWriter(sFichierLog, false, System.Text.Encoding.Default);
            // Number from positions 40-48 of the latest converted A line; empty, and so nine
            // spaces, before the first one.
            string sNumRSF = "";
            // Starts true, so records before any A line are converted.
            bool bTraiteCe = true;
            while ((sLigne = oIn.ReadLine()) != null)
            {
                try
                {
                    iNbLues++;
                    if (sLigne.Length == 0)
                    {
                        iNbIgnorees++;
                    }
                    else if (sLigne.Length == 59)
                    {
                        // Tested before the A branches, so every 59-character line is copied and
                        // counted as converted, in copy mode or not.
                        iNbOK++;
                        oOut.WriteLine(sLigne);
                    }
                    else if (sLigne.StartsWith("A") && sLigne.Length == 140 )
                    {
                        // A new 140-character A line ends any copy mode.
                        bTraiteCe = true;
                        sbRSF = new System.Text.StringBuilder();
                        // The output is 0-9, 10-16 widened to 20, 17, 18-31, "XY", 32-34, the
                        // number 40-48, 35-37, two spaces, 38, 39, 49-139 and a trailing space.
                        // That makes 158 characters, the length the next branch copies unchanged.
                        sbRSF.Append(sLigne.Substring(0, 10));
                        if (bCadrageGauche)
                        {
                            sbRSF.Append(sLigne.Substring(10, 7).PadRight(20, ' '));
                        }
                        else
                        {
                            sbRSF.Append(sLigne.Substring(10, 7).PadLeft(20, ' '));
                        }
                        sbRSF.Append(sLigne.Substring(17, 1));
                        sbRSF.Append(sLigne.Substring(18, 14));
                        sbRSF.Append("XY");
                        sbRSF.Append(sLigne.Substring(32, 3));
                        sbRSF.Append(sLigne.Substring(40, 9));
                        sNumRSF = sLigne.Substring(40, 9);
                        sbRSF.Append(sLigne.Substring(35, 3));
                        sbRSF.Append("  ");
                        sbRSF.Append(sLigne.Substring(38, 1));
                        sbRSF.Append(sLigne.Substring(39, 1));
                        sbRSF.Append(sLigne.Substring(49, 91));
                        sbRSF.Append(" ");
                        oOut.WriteLine(sbRSF);
                        iNbOK++;
                    }
                    // Lignes A en retour
                    else if (sLigne.StartsWith("A") && sLigne.Length == 158 )
                    {
                        // Turns conversion off until the next 140-character A line.
                        bTraiteCe = false;
                        oOut.WriteLine(sLigne);
                        iNbIgnorees++;
                    }
                    else if (!bTraiteCe )
                    {
                        // In copy mode every non-empty line other than a 59-character one is
                        // copied and counted as ignored.
                        oOut.WriteLine(sLigne);
                        iNbIgnorees++;
                    }
                    else if (sLigne.StartsWith("P"))
                    {
                        // The first output line takes 33-40 and 41-69 followed by 21 spaces, 115
                        // characters in all. The input needs at least 70 characters.
                        sbRSF = new System.Text.StringBuilder();
                        sbRSF.Append(sLigne.Substring(0, 10));
                        if (bCadrageGauche)
                        {
                            sbRSF.Append(sLigne.Substring(10, 7).PadRight(20, ' '));
                        }
                        else
                        {
                            sbRSF.Append(sLigne.Substring(10, 7).PadLeft(20, ' '));
                        }
                        sbRSF.Append(sLigne.Substring(17, 13));
                        sbRSF.Append("XY");
                        sbRSF.Append(sLigne.Substring(30, 3));
                        sbRSF.Append(sNumRSF.PadLeft(9, ' '));
                        sbRSF.Append(sLigne.Substring(33, 8));
                        sbRSF.Append(sLigne.Substring(41, 29));
                        sbRSF.Append("                     ");
                        oOut.WriteLine(sbRSF);
                        // A second line is written only when 70-82 holds something other than
                        // white space, yet the input counts once in iNbOK. A line under 83
                        // characters, or under 99 with text at 70-82, throws after the first line
                        // was written. That line then stays in the output while the input is
                        // logged as rejected.
                        if (sLigne.Substring(70,13).Trim().Length != 0 )
                        {
                            sbRSF = new System.Text.StringBuilder();
                            sbRSF.Append(sLigne.Substring(0, 10));
                            if (bCadrageGauche)
                            {
                                sbRSF.Append(sLigne.Substring(10, 7).PadRight(20, ' '));
                            }
                            else
                            {
                                sbRSF.Append(sLigne.Substring(10, 7).PadLeft(20, ' '));
                            }
                            sbRSF.Append(sLigne.Substring(17, 13));
                            sbRSF.Append("XY");
                            sbRSF.Append(sLigne.Substring(30, 3));
                            sbRSF.Append(sNumRSF.PadLeft(9, ' '));
                            sbRSF.Append(sLigne.Substring(33, 8));
                            sbRSF.Append(sLigne.Substring(70, 29));
                            sbRSF.Append("                     ");
                            oOut.WriteLine(sbRSF);
                        } 
                        iNbOK++;
                    }
                    else if (sLigne.StartsWith("H"))
                    {
                        // Position 48 is replaced by five spaces between 33-47 and 49-79, so the
                        // input needs at least 80 characters.
                        sbRSF = new System.Text.StringBuilder();
                        sbRSF.Append(sLigne.Substring(0, 10));
                        if (bCadrageGauche)
                        {
                            sbRSF.Append(sLigne.Substring(10, 7).PadRight(20, ' '));
                        }
                        else
                        {
                            sbRSF.Append(sLigne.Substring(10, 7).PadLeft(20, ' '));
                        }
                        sbRSF.Append(sLigne.Substring(17, 13));
                        sbRSF.Append("XY");
                        sbRSF.Append(sLigne.Substring(30, 3));
                        sbRSF.Append(sNumRSF.PadLeft(9, ' '));
                        sbRSF.Append(sLigne.Substring(33, 15));
                        sbRSF.Append("     ");
                        sbRSF.Append(sLigne.Substring(49, 31));
                        oOut.WriteLine(sbRSF);
                        iNbOK++;
                    }
                    else if (sLigne.StartsWith("C"))
                    {
                        // Copies 77 characters from 33, so the input needs at least 110.
                        sbRSF = new System.Text.StringBuilder();
                        sbRSF.Append(sLigne.Substring(0, 10));
                        if (bCadrageGauche)
                        {
                            sbRSF.Append(sLigne.Substring(10, 7).PadRight(20, ' '));
                        }
                        else
                        {
                            sbRSF.Append(sLigne.Substring(10, 7).PadLeft(20, ' '));
                        }
                        sbRSF.Append(sLigne.Substring(17, 13));
                        sbRSF.Append("XY");
                        sbRSF.Append(sLigne.Substring(30, 3));
                        sbRSF.Append(sNumRSF.PadLeft(9, ' '));
                        sbRSF.Append(sLigne.Substring(33, 77));
                        oOut.WriteLine(sbRSF);
                        iNbOK++;
                    }
                    else if (sLigne.StartsWith("M"))
                    {
                        // Copies 67 characters from 33, so the input needs at least 100.
                        sbRSF = new System.Text.StringBuilder();
                        sbRSF.Append(sLigne.Substring(0, 10));
                        if (bCadrageGauche)
                        {
                            sbRSF.Append(sLigne.Substring(10, 7).PadRight(20, ' '));
                        }
                        else
                        {
                            sbRSF.Append(sLigne.Substring(10, 7).PadLeft(20, ' '));
                        }
                        sbRSF.Append(sLigne.Substring(17, 13));
                        sbRSF.Append("XY");
                        sbRSF.Append(sLigne.Substring(30, 3));
                        sbRSF.Append(sNumRSF.PadLeft(9, ' '));
                        sbRSF.Append(sLigne.Substring(33, 67));
                        oOut.WriteLine(sbRSF);
                        iNbOK++;
                    }
                    else if (sLigne.StartsWith("B"))
                    {
                        // 33-34 and 35-129 are appended back to back, so the input needs at least
                        // 130 characters.
                        sbRSF = new System.Text.StringBuilder();
                        sbRSF.Append(sLigne.Substring(0, 10));
                        if (bCadrageGauche)
                        {
                            sbRSF.Append(sLigne.Substring(10, 7).PadRight(20, ' '));
                        }
                        else
                        {
                            sbRSF.Append(sLigne.Substring(10, 7).PadLeft(20, ' '));
                        }
                        sbRSF.Append(sLigne.Substring(17, 13));
                        sbRSF.Append("XY");
                        sbRSF.Append(sLigne.Substring(30, 3));
                        sbRSF.Append(sNumRSF.PadLeft(9, ' '));
                        sbRSF.Append(sLigne.Substring(33, 2));
                        sbRSF.Append(sLigne.Substring(35, 95));
                        oOut.WriteLine(sbRSF);
                        iNbOK++;
                    }
                    else if (sLigne.StartsWith("I"))
                    {
                        // Copies 31 characters from 33, so the input needs at least 64.
                        sbRSF = new System.Text.StringBuilder();
                        sbRSF.Append(sLigne.Substring(0, 10));
                        if (bCadrageGauche)
                        {
                            sbRSF.Append(sLigne.Substring(10, 7).PadRight(20, ' '));
                        }
                        else
                        {
                            sbRSF.Append(sLigne.Substring(10, 7).PadLeft(20, ' '));
                        }
                        sbRSF.Append(sLigne.Substring(17, 13));
                        sbRSF.Append("XY");
                        sbRSF.Append(sLigne.Substring(30, 3));
                        sbRSF.Append(sNumRSF.PadLeft(9, ' '));
                        sbRSF.Append(sLigne.Substring(33, 31));
                        oOut.WriteLine(sbRSF);
                        iNbOK++;
                    }
                    else
                    {
                        // Any other first letter while converting is rejected.
                        iNbKO++;
                        oLog.WriteLine("Ligne n°" + iNbLues.ToString() + " : format non pris en compte [" + sLigne + "]");
                    }
                }
                catch (Exception)
                {
                    // Catches lines shorter than their branch reads. For P lines, one output line
                    // may already have been written.
                    iNbKO++;
                    oLog.WriteLine("Ligne n°" + iNbLues.ToString() + " : transposition impossible [" + sLigne + "]");
                }
            }
            oOut.Close();
            oIn.Close();
            oLog.Close();
            return true;
        }


        /// <summary>
        /// Converts lines by length alone. Lines of 53, 50, 38 and 44 characters become
        /// 92-character lines with 01, 02, 03 or 99 after their first 9 characters. 92-character
        /// lines are copied unchanged and counted as ignored, and each branch reads only within its
        /// exact length.
        /// </summary>
        public static bool TransposeFichcomp(string sFichier, string sFichierOut, string sFichierLog, out int iNbLues, out int iNbOK, out int iNbKO, out int iNbIgnorees)
        {
            iNbLues = 0;
            iNbOK = 0;
            iNbKO = 0;
            iNbIgnorees = 0;
            System.Text.StringBuilder sbFichcomp;
            string sLigne = "";
            using System.IO.StreamReader oIn = new System.IO.StreamReader(sFichier, System.Text.Encoding.Default);
            using System.IO.StreamWriter oOut = new System.IO.StreamWriter(sFichierOut, false, System.Text.Encoding.Default);
            using System.IO.StreamWriter oLog = new System.IO.StreamWriter(sFichierLog, false, System.Text.Encoding.Default);
            // The try wraps the whole loop, so an exception stops reading. The rest of the input
            // is neither converted nor counted.
            try
            {
                while ((sLigne = oIn.ReadLine()) != null)
                {
                    iNbLues++;
                    if (sLigne.Length == 0)
                    {
                        iNbIgnorees++;
                    }
                    else if (sLigne.Length == 92 )
                    {
                        // Every converted line below is 92 characters long, so lines already in
                        // the output layout pass through.
                        oOut.WriteLine(sLigne);
                        iNbIgnorees++;
                    }
                    else if (sLigne.Length == 53)
                    {
                        // The layout is 0-8, "01", 9-28, 10 spaces, 45-52, 8 spaces, 29-37 in 15,
                        // 38-44 right-aligned in 10, and ten zeros: 9+2+20+10+8+8+15+10+10 = 92.
                        sbFichcomp = new System.Text.StringBuilder();
                        sbFichcomp.Append(sLigne.Substring(0, 9));
                        sbFichcomp.Append("01");
                        sbFichcomp.Append(sLigne.Substring(9, 20));
                        sbFichcomp.Append("          ");
                        sbFichcomp.Append(sLigne.Substring(45, 8));
                        sbFichcomp.Append("        ");
                        // Trimmed, then left-aligned: "  AB12   " becomes AB12 followed by 11
                        // spaces.
                        sbFichcomp.Append(sLigne.Substring(29, 9).Trim().PadRight(15, ' '));
                        sbFichcomp.Append(sLigne.Substring(38, 7).PadLeft(10, ' '));
                        sbFichcomp.Append("0000000000");
                        oOut.WriteLine(sbFichcomp);
                        iNbOK++;
                    }
                    else if (sLigne.Length == 50)
                    {
                        // Same as the 53-character case, except the 8-character field comes from
                        // 42-49 and only the 4 characters at 38-41 are right-aligned in 10.
                        sbFichcomp = new System.Text.StringBuilder();
                        sbFichcomp.Append(sLigne.Substring(0, 9));
                        sbFichcomp.Append("02");
                        sbFichcomp.Append(sLigne.Substring(9, 20));
                        sbFichcomp.Append("          ");
                        sbFichcomp.Append(sLigne.Substring(42, 8));
                        sbFichcomp.Append("        ");
                        sbFichcomp.Append(sLigne.Substring(29, 9).Trim().PadRight(15, ' '));
                        sbFichcomp.Append(sLigne.Substring(38, 4).PadLeft(10, ' '));
                        sbFichcomp.Append("0000000000");
                        oOut.WriteLine(sbFichcomp);
                        iNbOK++;
                    }
                    else if (sLigne.Length == 38)
                    {
                        // No source exists for the 8-wide fields, so 26 spaces follow 9-28. Then
                        // come 29-37 in 15, "0000000001" and 10 spaces, still 92 in total.
                        sbFichcomp = new System.Text.StringBuilder();
                        sbFichcomp.Append(sLigne.Substring(0, 9));
                        sbFichcomp.Append("03");
                        sbFichcomp.Append(sLigne.Substring(9, 20));
                        sbFichcomp.Append("          ");
                        sbFichcomp.Append("        ");
                        sbFichcomp.Append("        ");
                        sbFichcomp.Append(sLigne.Substring(29, 9).Trim().PadRight(15, ' '));
                        sbFichcomp.Append("0000000001");
                        sbFichcomp.Append("          ");
                        oOut.WriteLine(sbFichcomp);
                        iNbOK++;
                    }
                    else if (sLigne.Length == 44)
                    {
                        // Positions 29-37 are skipped. The 15-wide field takes 38-43 trimmed, and
                        // the last 20 characters are spaces, for 92 in total.
                        sbFichcomp = new System.Text.StringBuilder();
                        sbFichcomp.Append(sLigne.Substring(0, 9));
                        sbFichcomp.Append("99");
                        sbFichcomp.Append(sLigne.Substring(9, 20));
                        sbFichcomp.Append("          ");
                        sbFichcomp.Append("        ");
                        sbFichcomp.Append("        ");
                        sbFichcomp.Append(sLigne.Substring(38, 6).Trim().PadRight(15, ' '));
                        sbFichcomp.Append("          ");
                        sbFichcomp.Append("          ");
                        oOut.WriteLine(sbFichcomp);
                        iNbOK++;
                    }
                    else
                    {
                        // Any other length is rejected.
                        iNbKO++;
                        oLog.WriteLine("Ligne n°" + iNbLues.ToString() + " : format non pris en compte [" + sLigne + "]");
                    }
                }
            }
            catch (Exception)
            {
                // Logs the line being handled when the exception occurred; it is already counted
                // in iNbLues.
                iNbKO++;
                oLog.WriteLine("Ligne n°" + iNbLues.ToString() + " : transposition impossible [" + sLigne + "]");
            }
            oOut.Close();
            oIn.Close();
            oLog.Close();
            return true;
        }



    }
}
