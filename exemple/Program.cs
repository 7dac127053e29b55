/*
 * Runs one of four TransformeMCO conversions, chosen by the first argument, and passes the input,
 * output and log paths straight through. It then prints the four counts the conversion fills
 * through out parameters: lines read, OK, KO and ignored. The optional fifth argument turns on
 * left alignment, which only the RSS and RSF calls accept. Too few arguments or an unknown kind
 * prints the usage text and returns 1; otherwise the program returns 0.
 */
using System;
using TransposeMCO;

namespace Exemple
{
    public static class Program
    {
        private const string sUsage = "Usage : dotnet run --project exemple -- RSS|RSFACE|RSF|FICHCOMP ENTREE SORTIE JOURNAL [gauche]";

        /// <summary>
        /// Converts the INPUT file of the given KIND into OUTPUT, writes the rejected lines to LOG
        /// and prints the four counts.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.WriteLine(sUsage);
                return 1;
            }
            // Only the exact text "gauche" sets left alignment; any other fifth argument, and
            // anything after it, is ignored.
            bool bCadrageGauche = args.Length > 4 && args[4] == "gauche";
            int iNbLues, iNbOK, iNbKO, iNbIgnorees;
            switch (args[0])
            {
                case "RSS":
                    TransformeMCO.bTransposeFichierRSS111vers113(args[1], args[2], args[3], out iNbLues, out iNbOK, out iNbKO, out iNbIgnorees, bCadrageGauche);
                    break;
                case "RSFACE":
                    TransformeMCO.TransposeRSFACE(args[1], args[2], args[3], out iNbLues, out iNbOK, out iNbKO, out iNbIgnorees);
                    break;
                case "RSF":
                    TransformeMCO.TransposeRSF(args[1], args[2], args[3], out iNbLues, out iNbOK, out iNbKO, out iNbIgnorees, bCadrageGauche);
                    break;
                case "FICHCOMP":
                    TransformeMCO.TransposeFichcomp(args[1], args[2], args[3], out iNbLues, out iNbOK, out iNbKO, out iNbIgnorees);
                    break;
                default:
                    Console.WriteLine(sUsage);
                    return 1;
            }
            // Reached only through a recognised kind, so every count has been assigned by its out
            // parameter.
            Console.WriteLine("Lues : " + iNbLues + ", OK : " + iNbOK + ", KO : " + iNbKO + ", ignorées : " + iNbIgnorees);
            return 0;
        }
    }
}
