/*
 * Reads connection settings from the first USTAWIENIA row of the local database into static fields
 * and builds the Firebird connection strings for the gastro and hotel databases from them. The
 * getters return the cached values, so Load must run first, otherwise they return null.
 * SetKartaWiFi updates both the cached adapter name and the table.
 */
using System;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using System.Data.SqlServerCe;

namespace CyvoNo
{
    class UstawieniaPolaczen {
        //sciezki
        private static string sciezka_gastro;
        private static string sciezka_hotel;
        //serwery
        private static string serwer_gastro;
        private static string serwer_hotel;
        private static string serwer_mobile;

        private static string karta_wifi;
        //zmienne dla firebirda       
        private static string fbGastroStr;
        private static string fbHotelStr;
        /// <summary>
        /// Załadowanie zmiennych z tablicy USTAWIENIA.
        /// </summary>
        public static void Load()
        { //---- Załadowanie ścieżek, dzięki czemu łączymy się z bazą firebirda
            // The first row is read without checking Read, so USTAWIENIA needs at least one row in
            // which all six columns are non-null.
            fun.q1ms("select SERVER_NAME,CARD_NAME,BASE_PATH,HOTEL_PATH,HOTEL_SERVER_NAME,SERVER_MOBILE from USTAWIENIA");
            glob.rekordyms1.Read();
            serwer_gastro = glob.rekordyms1.GetString(0);
            karta_wifi = glob.rekordyms1.GetString(1);
            sciezka_gastro = glob.rekordyms1.GetString(2);
            sciezka_hotel = glob.rekordyms1.GetString(3);
            serwer_hotel = glob.rekordyms1.GetString(4);
            serwer_mobile = glob.rekordyms1.GetString(5);
            // Closing the shared reader frees glob.rekordyms1 for the next fun.q1ms query.
            glob.rekordyms1.Close();

            // Each string is a list of semicolon-separated key=value pairs, with the stored path
            // as Database and the stored server as DataSource; the other options are fixed, e.g.
            // port 3050, dialect 3, WIN1250 and a pool of 0 to 50 connections.
            fbGastroStr = "User=SYSDBA; Password=masterkey; Database=" + sciezka_gastro + ";";
            fbGastroStr = fbGastroStr + " DataSource=" + serwer_gastro + "; Port=3050; Dialect=3; Charset=WIN1250; Role=; Connection lifetime=15; Pooling=true; MinPoolSize=0; MaxPoolSize=50; Packet Size=8192; ServerType=0";
            
            fbHotelStr = "User=SYSDBA; Password=masterkey; Database=" + sciezka_hotel + ";";
            fbHotelStr = fbHotelStr + " DataSource=" + serwer_hotel + "; Port=3050; Dialect=3; Charset=WIN1250; Role=; Connection lifetime=15; Pooling=true; MinPoolSize=0; MaxPoolSize=50; Packet Size=8192; ServerType=0";
        }

        public static string GetSciezkaGastro()
        {
            return sciezka_gastro;
        }

        public static string GetSciezkaHotel()
        {
            return sciezka_hotel;
        }

        public static string GetSerwerGastro()
        {
            return serwer_gastro;
        }

        public static string GetSerwerHotel()
        {
            return serwer_hotel;
        }

        public static string GetSerwerMobile()
        {
            return serwer_mobile;
        }

        /// <summary>
        /// Zapisuje nazwę karty WiFi do bazy.
        /// </summary>
        /// <param name="KartaWiFi">Nazwa karty WiFi</param>
        public static void SetKartaWiFi(string KartaWiFi)
        {
            karta_wifi = KartaWiFi;
            // The update has no where clause, so every USTAWIENIA row gets the name, while Load
            // reads only the first row; apostrophes are doubled, and a null name is stored as an
            // empty string but kept as null in memory.
            fun.mbdms("update ustawienia set CARD_NAME = '" + (karta_wifi == null ? "" : karta_wifi.Replace("'", "''")) + "'");
        }

        /// <summary>
        /// Zwraca nazwę karty WiFi z pamięci.
        /// </summary>
        public static string GetKartaWiFi()
        {
            return karta_wifi;
        }

        public static string GetFbGastroStr()
        {
            return fbGastroStr;
        }

        public static string GetFbHotelStr()
        {
            return fbHotelStr;
        }

    }
}
