/*
 * Keeps four on/off settings in static fields that mirror the USTAWIENIA table. Load fills them
 * from the first row, the Czy… getters return the cached values, and each Set… method changes one
 * field and then calls Save at once, which writes all four back in one update. Because Save writes
 * every field, Load must run before any setter, or fields not yet loaded go to the database as 0.
 * The query and its reader go through the shared fun.q1ms and glob.rekordyms1, and the update goes
 * through the shared connection glob.bazams.
 */
using System;
using System.Data.SqlServerCe;


namespace CyvoNo
{
    class Konfiguracja
    {
        //*************************************************************************************************************
        static private bool    pr_hotel;

        static private bool    wifi_zawsze_on;

        static private bool    powrot_do_zamow;

        static private bool    sale_stoly;

        //*************************************************************************************************************
        public static void Load()
        {
            // Relies on the single settings row inserted when the local database is created; only
            // the first row returned is used.
            fun.q1ms("select HOTEL, WIFI_ON, POWROT_DO_ZAMOW, SALE_STOLY from USTAWIENIA");
            glob.rekordyms1.Read();
            // A column becomes true only when it holds exactly 1; 0 or any other number, such as
            // 2, loads as false.
            pr_hotel            = glob.rekordyms1.GetInt32(0) == 1;
            wifi_zawsze_on      = glob.rekordyms1.GetInt32(1) == 1;
            powrot_do_zamow     = glob.rekordyms1.GetInt32(2) == 1;
            sale_stoly          = glob.rekordyms1.GetInt32(3) == 1;
            // The reader is shared through glob, so it is closed here once the four values are
            // copied.
            glob.rekordyms1.Close();
        }

        //*************************************************************************************************************
        public static void Save()
        {
            SqlCeTransaction transakcja = glob.bazams.BeginTransaction();

            SqlCeCommand polecenie = glob.bazams.CreateCommand();
            polecenie.Transaction = transakcja;

            // The update has no WHERE clause, so it rewrites every row of USTAWIENIA; the table
            // gets one row at creation.
            polecenie.CommandText = "update USTAWIENIA";
            polecenie.CommandText += " set HOTEL = @hotel";
            polecenie.CommandText += ", WIFI_ON = @wifi_on";
            polecenie.CommandText += ", POWROT_DO_ZAMOW = @powrot_do_zamow";
            polecenie.CommandText += ", SALE_STOLY = @sale_stoly";

            // Convert.ToInt32 turns true into 1 and false into 0, the same values Load reads back
            // as true and false.
            polecenie.Parameters.Add("@hotel", Convert.ToInt32(pr_hotel));
            polecenie.Parameters.Add("@wifi_on", Convert.ToInt32(wifi_zawsze_on));
            polecenie.Parameters.Add("@powrot_do_zamow", Convert.ToInt32(powrot_do_zamow));
            polecenie.Parameters.Add("@sale_stoly", Convert.ToInt32(sale_stoly));

            polecenie.ExecuteNonQuery();

            // The transaction wraps only this one statement, and it is committed before the
            // command is disposed.
            transakcja.Commit();

            polecenie.Dispose();
        }

        //*************************************************************************************************************
        /// <summary>
        /// Zwraca true, jeżeli program pracuje z hotelem.
        /// </summary>
        public static bool CzyPrHotel()
        {
            return pr_hotel;
        }

        //*************************************************************************************************************
        /// <summary>
        /// Ustawia zawsze WiFi on.
        /// </summary>
        public static void SetZawszeWiFi(bool fStanZawszeWiFi)
        {
            wifi_zawsze_on = fStanZawszeWiFi;
            Save();
        }

        //*************************************************************************************************************
        /// <summary>
        /// Zwraca informację, czy w konfiguracji ustawiono zawsze WiFi on.
        /// </summary>
        public static bool CzyWiFiZawszeOn()
        {
            return wifi_zawsze_on;
        }

        //*************************************************************************************************************
        /// <summary>
        /// Ustawia powrot_do_zamow.
        /// </summary>
        public static void SetPowrotDoZamow(bool fStanPowrotDoZamow)
        {
            powrot_do_zamow = fStanPowrotDoZamow;
            Save();
        }

        //*************************************************************************************************************
        /// <summary>
        /// Zwraca informację, czy w konfiguracji ustawiono powrot_do_zamow.
        /// </summary>
        public static bool CzyPowrotDoZamow()
        {
            return powrot_do_zamow;
        }

        //*************************************************************************************************************
        /// <summary>
        /// Ustawia sale_stoly.
        /// </summary>
        public static void SetSaleStoly(bool fSaleStoly)
        {
            sale_stoly = fSaleStoly;
            Save();
        }

        //*************************************************************************************************************
        /// <summary>
        /// Zwraca informację, czy w konfiguracji ustawiono sale_stoly.
        /// </summary>
        public static bool CzySaleStoly()
        {
            return sale_stoly;
        }
   }
}
