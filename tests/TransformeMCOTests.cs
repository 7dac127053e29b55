/*
 * xUnit tests that run the four TransformeMCO conversions on files in a temporary folder, which
 * the constructor creates and Dispose deletes for each test instance. oTranspose wraps each
 * conversion in one seven-parameter delegate and fixes the alignment flag for RSS and RSF.
 * tTranspose writes the input lines, asserts that the call returns true and returns the counts
 * read, OK, KO and ignored. The line builders put fixed-width records together from filler runs,
 * so that the position of each field can be checked in the expected output. tSortie and tJournal
 * reread the files on each access, so they always show the latest call.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace TransposeMCO.Tests
{
    public class TransformeMCOTests : IDisposable
    {
        /// <summary>
        /// This is the shape the four conversions share once the alignment flag is left out, so
        /// RSFACE and FICHCOMP can be returned as method groups without a lambda.
        /// </summary>
        private delegate bool dTranspose(string sFichier, string sFichierOut, string sFichierLog, out int iNbLues, out int iNbOK, out int iNbKO, out int iNbIgnorees);

        /// <summary>
        /// The Guid suffix gives every test instance its own folder, so the fixed file names inside
        /// it never clash between instances.
        /// </summary>
        private readonly string sDossier = Path.Combine(Path.GetTempPath(), "TransposeMCO." + Guid.NewGuid().ToString("N"));

        public TransformeMCOTests()
        {
            Directory.CreateDirectory(sDossier);
        }

        public void Dispose()
        {
            Directory.Delete(sDossier, true);
        }

        /// <summary>
        /// The file is reread on every access, so a test that indexes it many times copies it to a
        /// local first.
        /// </summary>
        private string[] tSortie => File.ReadAllLines(Path.Combine(sDossier, "sortie.txt"));

        private string[] tJournal => File.ReadAllLines(Path.Combine(sDossier, "journal.txt"));

        /// <summary>
        /// Returns iNb copies of cCar; it builds the filler fields whose lengths fix each field's
        /// offset.
        /// </summary>
        private static string R(char cCar, int iNb)
        {
            return new string(cCar, iNb);
        }

        /// <summary>
        /// Any kind other than RSS, RSF or RSFACE falls through to FICHCOMP. The lambdas capture
        /// bCadrageGauche because the delegate has no parameter for it.
        /// </summary>
        private static dTranspose oTranspose(string sGenre, bool bCadrageGauche = false)
        {
            switch (sGenre)
            {
                case "RSS":
                    return (string sFichier, string sFichierOut, string sFichierLog, out int iNbLues, out int iNbOK, out int iNbKO, out int iNbIgnorees) =>
                        TransformeMCO.bTransposeFichierRSS111vers113(sFichier, sFichierOut, sFichierLog, out iNbLues, out iNbOK, out iNbKO, out iNbIgnorees, bCadrageGauche);
                case "RSF":
                    return (string sFichier, string sFichierOut, string sFichierLog, out int iNbLues, out int iNbOK, out int iNbKO, out int iNbIgnorees) =>
                        TransformeMCO.TransposeRSF(sFichier, sFichierOut, sFichierLog, out iNbLues, out iNbOK, out iNbKO, out iNbIgnorees, bCadrageGauche);
                case "RSFACE":
                    return TransformeMCO.TransposeRSFACE;
                default:
                    return TransformeMCO.TransposeFichcomp;
            }
        }

        /// <summary>
        /// Writes the lines to the input file, runs the call and returns lines read, OK, KO and ignored.
        /// </summary>
        private int[] tTranspose(dTranspose oAppel, params string[] tLignes)
        {
            // The input is rewritten and the output and log paths are fixed, so a second call in
            // the same test replaces the first call's files.
            string sEntree = Path.Combine(sDossier, "entree.txt");
            File.WriteAllLines(sEntree, tLignes);
            Assert.True(oAppel(sEntree, Path.Combine(sDossier, "sortie.txt"), Path.Combine(sDossier, "journal.txt"), out int iNbLues, out int iNbOK, out int iNbKO, out int iNbIgnorees));
            return new[] { iNbLues, iNbOK, iNbKO, iNbIgnorees };
        }

        // RSS, old layout: 9 | type 3 | 3 | 9 | 3 dropped | key 7 | 20 | 13 | 2 dropped | 2 | 1 dropped | 29 | rest.
        private static string sLigneRSS(string sType, string sCle)
        {
            return "123456789" + sType + "ABC" + "DEFGHIJKL" + "xyz" + sCle + R('b', 20) + R('c', 13) + "dd" + "ee" + "f" + R('g', 29) + "TAIL";
        }

        private static string sAttenduRSS(string sCle, string sRum)
        {
            // New layout: type 113, the three dropped characters become 013, the key is widened to
            // 20 and a 10-character counter follows the 20 b's. The counter therefore starts at
            // 9+3+3+9+3+20+20 = 67, which is where the numbering test reads it.
            return "123456789" + "113" + "ABC" + "DEFGHIJKL" + "013" + sCle + R('b', 20) + sRum + R('c', 13) + "ee" + R('g', 29) + "  " + "TAIL";
        }

        // RSF and RSF-ACE lines: type and 9 | key 7 | 13 | 3 | what the type carries.
        private static string sLigne(char cType, string sSuite)
        {
            // The prefix is 1+9+7+13+3 = 33 characters, so a 67-character suite gives a
            // 100-character line.
            return cType + "ETAB00001" + "0001234" + R('d', 13) + "abc" + sSuite;
        }

        // RSF-ACE A header, 142: 10 | number 9 | 1 | 14 | 3 | 5 | 9 dropped | 91.
        private static readonly string sEnteteRSFACE = "AETAB00001" + "NUMRSF001" + "1" + R('e', 14) + "fgh" + "ijklm" + R('x', 9) + R('n', 91);

        // RSF A header, 140: 10 | key 7 | 1 | 14 | 3 | 3 | 1 | 1 | number 9 | 91.
        private static readonly string sEnteteRSF = "AETAB00001" + "0001234" + "1" + R('e', 14) + "fgh" + "ijk" + "l" + "m" + "NUMRSF001" + R('n', 91);

        private static string sDebutRSF(char cType)
        {
            // Expected start of a converted RSF detail line, 57 characters: 13 blanks before the
            // key, XY between the 13 and 3 fields, then the RSF number, which only the A header
            // carries in the input.
            return cType + "ETAB00001" + R(' ', 13) + "0001234" + R('d', 13) + "XY" + "abc" + "NUMRSF001";
        }

        [Fact]
        public void Transpose111vers113_ReconstruitLaLigneAuNouveauFormat()
        {
            // Counter 7 is right-aligned in its 10-character field, and the key is right-aligned
            // in 20 behind 13 blanks.
            Assert.Equal(TransformeMCO.eTypeErreur.OK, TransformeMCO.Transpose111vers113(sLigneRSS("111", "RUM0001"), out string sLigneOut, 7, false));
            Assert.Equal(sAttenduRSS(R(' ', 13) + "RUM0001", R(' ', 9) + "7"), sLigneOut);
        }

        [Fact]
        public void Transpose111vers113_LigneTropCourte_KOEtSortieVide()
        {
            // At 100 characters the line is shorter than its fields, so the result is KO and the
            // output is empty rather than partial.
            Assert.Equal(TransformeMCO.eTypeErreur.KO, TransformeMCO.Transpose111vers113(sLigneRSS("111", "RUM0001").Substring(0, 100), out string sLigneOut, 1, false));
            Assert.Equal("", sLigneOut);
        }

        [Fact]
        public void CadrageGauche_MetLesBlancsApresLaCle()
        {
            // With left alignment the 13 blanks follow the key instead of preceding it.
            TransformeMCO.Transpose111vers113(sLigneRSS("111", "RUM0001"), out string sLigneOut, 1, true);
            Assert.Equal(sAttenduRSS("RUM0001" + R(' ', 13), R(' ', 9) + "1"), sLigneOut);

            tTranspose(oTranspose("RSF", true), sEnteteRSF);
            // The RSF header follows the same rule: 10 + 7 key + 13 blanks makes up its first 30
            // output characters.
            Assert.Equal("AETAB00001" + "0001234" + R(' ', 13), tSortie[0].Substring(0, 30));
        }

        [Fact]
        public void bTransposeFichierRSS111vers113_ConvertitLeFichier()
        {
            string sEntete = R('H', 57);
            // The 57-character line is copied unchanged and counted OK. The trailing empty line is
            // counted read and ignored and writes nothing, as it also does in the unknown-type
            // theory.
            Assert.Equal(new[] { 3, 2, 0, 1 }, tTranspose(oTranspose("RSS"), sEntete, sLigneRSS("111", "RUM0001"), ""));
            Assert.Equal(new[] { sEntete, sAttenduRSS(R(' ', 13) + "RUM0001", R(' ', 9) + "1") }, tSortie);
            Assert.Empty(tJournal);
        }

        [Fact]
        public void bTransposeFichierRSS111vers113_NumeroteParCleEtRepartA1()
        {
            string sCourte = sLigneRSS("111", "RUM0001").Substring(0, 60);
            string sDeja113 = sLigneRSS("113", "RUM0002");
            int[] tCompteurs = tTranspose(oTranspose("RSS"),
                sLigneRSS("111", "RUM0001"), sLigneRSS("111", "RUM0001"), sCourte, sLigneRSS("111", "RUM0001"),
                sLigneRSS("111", "RUM0002"), sLigneRSS("111", "RUM0002"), sDeja113, sLigneRSS("111", "RUM0002"));
            Assert.Equal(new[] { 8, 6, 1, 1 }, tCompteurs);
            // The rejected short line still uses up number 3.
            string[] tLignesOut = tSortie;
            // The short line is not written, so seven lines remain. A new key restarts at 1, and
            // the same key restarts at 1 again after the already-113 line at index 5.
            Assert.Equal(new[] { "1", "2", "4", "1", "2", "1" }, new[] { 0, 1, 2, 3, 4, 6 }.Select(i => tLignesOut[i].Substring(67, 10).Trim()));
            // A line already of type 113 is copied unchanged and counted as ignored.
            Assert.Equal(sDeja113, tLignesOut[5]);
            // Journal entries take the form "Ligne n°N : message [raw line]", where N is the
            // 1-based input line number.
            Assert.Equal(new[] { "Ligne n°3 : erreur de format [" + sCourte + "]" }, tJournal);
        }

        [Fact]
        public void TransposeRSFACE_ConvertitEnteteEtLignesCEtM()
        {
            string sC = sLigne('C', "cccccc" + R('g', 13) + "12" + R('h', 15) + "1234567" + "EUR" + "2345678" + "3456789" + "4567890");
            string sM = sLigne('M', R('m', 67));
            // C and M lines lose the 7-character key and gain XY plus the header's RSF number. In
            // the C line, blanks widen the 6-character field by two, the 2-digit field to 3 and
            // the first three 7-digit fields to 8.
            Assert.Equal(new[] { 3, 3, 0, 0 }, tTranspose(oTranspose("RSFACE"), sEnteteRSFACE, sC, sM));
            Assert.Equal(new[]
            {
                "AETAB00001" + "1" + R('e', 14) + "XY" + "fgh" + "NUMRSF001" + " " + "ijklm" + R('n', 91),
                "CETAB00001" + R('d', 13) + "XY" + "abc" + "NUMRSF001" + "cccccc" + "  " + R('g', 13) + " 12" + R('h', 15) + " 1234567" + "EUR" + " 2345678" + " 3456789" + "4567890",
                "METAB00001" + R('d', 13) + "XY" + "abc" + "NUMRSF001" + R('m', 67)
            }, tSortie);
            // The header goes from 142 to 136 characters: 142 - 9 dropped + 2 for XY + 1 blank
            // before ijklm = 136. Its number moves after fgh.
            Assert.Equal(136, tSortie[0].Length);
            Assert.Empty(tJournal);
        }

        [Fact]
        public void TransposeRSF_ConvertitChaqueTypeDeLigne()
        {
            // In the H line the single character after the 15 h's becomes five blanks. The P
            // line's blank second block is not written.
            Assert.Equal(new[] { 7, 7, 0, 0 }, tTranspose(oTranspose("RSF"),
                sEnteteRSF,
                sLigne('P', R('p', 8) + R('q', 29) + R(' ', 29)),
                sLigne('H', R('h', 15) + "x" + R('i', 31)),
                sLigne('C', R('c', 77)),
                sLigne('M', R('m', 67)),
                sLigne('B', R('b', 97)),
                sLigne('I', R('i', 31))));
            Assert.Equal(new[]
            {
                "AETAB00001" + R(' ', 13) + "0001234" + "1" + R('e', 14) + "XY" + "fgh" + "NUMRSF001" + "ijk" + "  " + "l" + "m" + R('n', 91) + " ",
                sDebutRSF('P') + R('p', 8) + R('q', 29) + R(' ', 21),
                sDebutRSF('H') + R('h', 15) + R(' ', 5) + R('i', 31),
                sDebutRSF('C') + R('c', 77),
                sDebutRSF('M') + R('m', 67),
                sDebutRSF('B') + R('b', 97),
                sDebutRSF('I') + R('i', 31)
            }, tSortie);
            // The header keeps its key: 140 + 13 blanks + XY + two blanks after ijk + one trailing
            // blank = 158.
            Assert.Equal(158, tSortie[0].Length);
            Assert.Empty(tJournal);
        }

        [Fact]
        public void TransposeRSF_LigneAvecDeuxBlocsEcritDeuxLignes()
        {
            // A non-blank second 29-character block makes the P line split into two output lines
            // that share the 8-character field. The counts show 2 lines read and 2 OK, so one OK
            // is counted for the P line.
            Assert.Equal(new[] { 2, 2, 0, 0 }, tTranspose(oTranspose("RSF"), sEnteteRSF, sLigne('P', R('p', 8) + R('q', 29) + R('r', 29))));
            Assert.Equal(new[]
            {
                sDebutRSF('P') + R('p', 8) + R('q', 29) + R(' ', 21),
                sDebutRSF('P') + R('p', 8) + R('r', 29) + R(' ', 21)
            }, tSortie.Skip(1));
        }

        [Fact]
        public void EnteteAuNouveauFormat_LaisseSonGroupeTelQuel()
        {
            string sC = sLigne('C', R('c', 67));
            // A 136-character A line, the length of a converted RSFACE header, is copied unchanged
            // with its C line, and both are counted as ignored. The next 142-character header
            // starts a group that is converted again.
            Assert.Equal(new[] { 4, 2, 0, 2 }, tTranspose(oTranspose("RSFACE"), "A" + R('a', 135), sC, sEnteteRSFACE, sC));
            Assert.Equal(new[] { "A" + R('a', 135), sC }, tSortie.Take(2));
            // 100 - 7 key + 2 XY + 9 number = 104, plus the six blanks a C line gains = 110.
            Assert.Equal(110, tSortie[3].Length);

            // A 59-character line counts as converted even inside a group that is passed through.
            Assert.Equal(new[] { 3, 1, 0, 2 }, tTranspose(oTranspose("RSF"), "A" + R('a', 157), sLigne('H', R('h', 47)), R('z', 59)));
            Assert.Equal(new[] { "A" + R('a', 157), sLigne('H', R('h', 47)), R('z', 59) }, tSortie);
        }

        [Fact]
        public void TransposeFichcomp_ConvertitEtRecopieLeNouveauFormat()
        {
            string sNouveau = R('N', 92);
            // The 53-character line becomes a type 01 line of 92 characters, the same length as
            // sNouveau. sNouveau is copied unchanged and, together with the empty line, makes the
            // two ignored lines.
            Assert.Equal(new[] { 3, 1, 0, 2 }, tTranspose(oTranspose("FICHCOMP"), "FINESS001" + R('n', 20) + "AB1      " + "0001500" + "20260115", sNouveau, ""));
            Assert.Equal(new[] { "FINESS001" + "01" + R('n', 20) + R(' ', 10) + "20260115" + R(' ', 8) + "AB1" + R(' ', 12) + "   0001500" + "0000000000", sNouveau }, tSortie);
            Assert.Empty(tJournal);
        }

        [Fact]
        public void TransposeFichcomp_ChoisitLeTypeParLaLongueur()
        {
            // Lengths 50, 38 and 44 select types 02, 03 and 99. The code is trimmed on both sides
            // and left-aligned in 15; for the 44-character line it is read from the last six
            // characters and the nine x's are dropped.
            Assert.Equal(new[] { 3, 3, 0, 0 }, tTranspose(oTranspose("FICHCOMP"),
                "FINESS001" + R('n', 20) + " CD2     " + "0042" + "20260216",
                "FINESS001" + R('n', 20) + "EF3      ",
                "FINESS001" + R('n', 20) + R('x', 9) + " GH4  "));
            Assert.Equal(new[]
            {
                "FINESS001" + "02" + R('n', 20) + R(' ', 10) + "20260216" + R(' ', 8) + "CD2" + R(' ', 12) + "      0042" + "0000000000",
                "FINESS001" + "03" + R('n', 20) + R(' ', 26) + "EF3" + R(' ', 12) + "0000000001" + R(' ', 10),
                "FINESS001" + "99" + R('n', 20) + R(' ', 26) + "GH4" + R(' ', 12) + R(' ', 20)
            }, tSortie);
        }

        [Theory]
        [InlineData("RSS", "123456789112", "erreur de format")]
        [InlineData("RSFACE", "Z0000000001", "format non pris en compte")]
        [InlineData("RSF", "Z0000000001", "format non pris en compte")]
        [InlineData("FICHCOMP", "Z0000000001", "format non pris en compte")]
        public void LigneDeTypeInconnu_VaAuJournal(string sGenre, string sLigneInconnue, string sMessage)
        {
            // The unknown line is counted KO and logged, the empty line is counted ignored, and
            // nothing is written. Only RSS reports this case as a format error.
            Assert.Equal(new[] { 2, 0, 1, 1 }, tTranspose(oTranspose(sGenre), sLigneInconnue + R('0', 30), ""));
            Assert.Empty(tSortie);
            Assert.Equal(new[] { "Ligne n°1 : " + sMessage + " [" + sLigneInconnue + R('0', 30) + "]" }, tJournal);
        }

        [Theory]
        [InlineData("RSS", "12345", "erreur de format")]
        [InlineData("RSFACE", "C0000000001", "transposition impossible")]
        [InlineData("RSF", "H0000000001", "transposition impossible")]
        public void LigneTropCourtePourSonType_VaAuJournalEtLaSuiteEstConvertie(string sGenre, string sLigneCourte, string sMessage)
        {
            // A line too short for its type is logged and does not stop the run: the next
            // well-formed line is still written and counted OK, even with no A header before it.
            string sLigneSuivante = sGenre == "RSS" ? sLigneRSS("111", "0001234") : sLigne(sLigneCourte[0], R('1', 67));
            Assert.Equal(new[] { 3, 1, 1, 1 }, tTranspose(oTranspose(sGenre), sLigneCourte, sLigneSuivante, ""));
            Assert.Single(tSortie);
            Assert.Equal(new[] { "Ligne n°1 : " + sMessage + " [" + sLigneCourte + "]" }, tJournal);
        }
    }
}
