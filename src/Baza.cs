using System;
using System.IO;
using FirebirdSql.Data.FirebirdClient;
using System.Data.SqlServerCe;

namespace CyvoNo
{
    /// <summary>
    /// Połączenia z lokalną bazą terminala (glob.bazams) i z bazą Firebird serwera (glob.bazafb).
    /// </summary>
    public class Baza
    {
        /// <summary>
        /// Otwiera lokalną bazę danych; przy pierwszym uruchomieniu tworzy plik i tabele.
        /// </summary>
        public static void MsPolacz(string plik)
        {
            bool nowa = !File.Exists(plik);
            if (nowa)
            {
                SqlCeEngine silnik = new SqlCeEngine("Data Source = " + plik);
                silnik.CreateDatabase();
            }
            glob.bazams = new SqlCeConnection("Data Source = " + plik);
            glob.bazams.Open();
            if (nowa)
            {
                Wersja.StworzLokalnaBazeDanych();
            }
        }

        /// <summary>
        /// Łączy z bazą Firebird serwera, czekając najwyżej podaną liczbę sekund.
        /// </summary>
        public static bool FbPolacz(int sekundy)
        {
            FbConnectionStringBuilder parametry = new FbConnectionStringBuilder(UstawieniaPolaczen.GetFbGastroStr());
            parametry.ConnectionTimeout = sekundy;
            glob.bazafb = new FbConnection(parametry.ToString());
            try
            {
                glob.bazafb.Open();
                return true;
            }
            catch (Exception)
            {
                Mess.DoWarning("Brak połączenia z bazą danych na serwerze !");
                return false;
            }
        }
    }
}
