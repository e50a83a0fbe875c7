/*
 * Holds the connections, readers and current-bill state shared across the program, plus the
 * network adapter objects. Callers of fun.q1ms read their result from rekordyms1, so each caller
 * must finish reading before the next such query.
 */
using FirebirdSql.Data.FirebirdClient;
using System.Data.SqlServerCe;

namespace CyvoNo
{
    public static class glob
    {
        public static SqlCeConnection bazams;
        public static SqlCeDataReader rekordyms1;
        public static SqlCeDataReader rekordyms2;

        public static FbConnection bazafb;
        public static FbDataReader rekordyfb;

        // Rachunki obiegowe
        public static int probny;
        public static int stolik_akt;
        public static int poz_st_akt;
        /// <summary>
        /// A long, matching the 64-bit bill IDs that Bills works with.
        /// </summary>
        public static long rachunek_akt;
        public static int nr_stolika_akt;
        // Nr pozycji => Forma zam,Przelew...,Odstąpienie...
        public static int nr_poz_akt;

        public static int idrach1 = 0;
        public static int idrach2 = 0;

        // wifi
        public static OpenNETCF.Net.AdapterCollection ac;
        public static OpenNETCF.Net.Adapter ada;
    }
}
