/*
 * Keeps program identity and version strings in static fields filled by Inicjacja, together with
 * three flags about the local database: whether its data is current, whether it is new, and
 * whether it must be deleted. StworzLokalnaBazeDanych builds the whole local schema through
 * fun.mbdms and seeds the settings and PROGRAM rows. AktualizacjaBazy reads the stored schema
 * version and flags from PROGRAM and checks the version against nr_wersji_bazy. SetDaneAktualne
 * and SetNowaBaza change a flag and write it to PROGRAM at once. Inicjacja has to run before
 * AktualizacjaBazy, since the comparison uses the version it sets.
 */
using System;
using System.Data.SqlServerCe;


namespace CyvoNo
{
    public class Wersja
    {
        static private string program;
        static private string nr_wersji;
        static private string nr_wersji_bazy;
        static private string data_wersji_podstawowej;
        static private string wersja_z_dnia;
        /// <summary>
        /// Starts true in Inicjacja and is replaced by the stored value in AktualizacjaBazy, or set
        /// false when the base is created or fails the check.
        /// </summary>
        static private bool   dane_aktualne;
        /// <summary>
        /// Becomes true only in AktualizacjaBazy, after a version mismatch or a failed read; only
        /// Inicjacja sets it back to false.
        /// </summary>
        static private bool   baza_do_usuniecia;
        /// <summary>
        /// Not set by Inicjacja, so it stays false until it is read from PROGRAM or set when the
        /// base is created.
        /// </summary>
        static private bool   nowa_baza;

        //*************************************************************************************************************
        public static void Inicjacja()
        {
            // These values are fixed in the program; nr_wersji_bazy is the schema version a local
            // base must carry in PROGRAM.VER_BASE to pass AktualizacjaBazy.
            program = "SOGA";
            wersja_z_dnia = "2010-11-24";
            data_wersji_podstawowej = "2010-09-20";
            nr_wersji = "1.19c";
            nr_wersji_bazy = "1.19";
            dane_aktualne = true;
            baza_do_usuniecia = false;
        }

        //*************************************************************************************************************
        /// <summary>
        /// Ustawia informację dotyczącą tego, czy baza danych jest aktualna, czy też nie.
        /// </summary>
        public static void SetDaneAktualne(bool daneakt)
        {
            dane_aktualne = daneakt;
            // The flag is written as a literal 1 or 0, so SetDaneAktualne(true) sends update
            // PROGRAM set DANE_AKTUALNE = 1. With no WHERE clause every PROGRAM row is updated,
            // and the table gets one row at creation.
            fun.mbdms("update PROGRAM set DANE_AKTUALNE = " + ((daneakt) ? 1 : 0).ToString());
        }

        //*************************************************************************************************************
        /// <summary>
        /// Ustawia informację dotyczącą tego, czy baza danych jest nowa, czy też nie.
        /// </summary>
        public static void SetNowaBaza(bool nowabaz)
        {
            nowa_baza = nowabaz;
            // Same pattern as SetDaneAktualne: the field is set first, then the PROGRAM column, so
            // the cached value and the stored one agree once the update has run.
            fun.mbdms("update PROGRAM set NOWA_BAZA = " + ((nowabaz) ? 1 : 0).ToString());
        }

        //*************************************************************************************************************
        /// <summary>
        /// Zwraca informację, czy dane w bazie są aktualne, czy też baza jest nieaktualna.
        /// </summary>
        public static bool CzyDaneAktualne()
        {
            return dane_aktualne;
        }

        //*************************************************************************************************************
        /// <summary>
        /// Zwraca informację, czy baza danych jest przywalona i trzeba ją usunąć. W takim przypadku należy poinformować użytkownika
        /// o konieczności pobrania ustawień w programie komputerowym. Po zrobieniu tego, przy uruchamianiu program mobilny sam
        /// usunie tę bazę i utworzy nową.
        /// </summary>
        public static bool CzyBazaDoUsuniecia()
        {
            return baza_do_usuniecia;
        }

        //*************************************************************************************************************
        /// <summary>
        /// Zwraca informację, czy w lokalnej bazie danych jest nowa.
        /// </summary>
        public static bool CzyNowaBaza()
        {
            return nowa_baza;
        }

        //*************************************************************************************************************
        /// <summary>
        /// Zwraca nazwę programu.
        /// </summary>
        public static string NazwaProgramu()
        {
            return program;
        }

        //*************************************************************************************************************
        /// <summary>
        /// Zwraca numer wersji programu.
        /// </summary>
        public static string NrWersji()
        {
            return nr_wersji;
        }

        //*************************************************************************************************************
        /// <summary>
        /// Zwraca datę wersji podstawowej.
        /// </summary>
        public static string DataWersjiPodstawowej()
        {
            return data_wersji_podstawowej;
        }

        //*************************************************************************************************************
        /// <summary>
        /// Zwraca wersję z dnia.
        /// </summary>
        public static string WersjaZDnia()
        {
            return wersja_z_dnia;
        }

        //*************************************************************************************************************
        /// <summary>
        /// Zwraca numer wersji bazy danych.
        /// </summary>
        public static string NrWersjiBazy()
        {
            return nr_wersji_bazy;
        }

        //*************************************************************************************************************
        public static int StworzLokalnaBazeDanych()
        {
            // USTAWIENIA holds connection paths and names plus the four integer flags that
            // Konfiguracja.Load reads as booleans.
            fun.mbdms("create table USTAWIENIA (SERVER_NAME national character varying(20),CARD_NAME national character varying(20), BASE_PATH national character varying(200), HOTEL_PATH national character varying(200), HOTEL_SERVER_NAME national character varying(20), HOTEL integer, WIFI_ON integer, SERVER_MOBILE national character varying(20), POWROT_DO_ZAMOW integer, SALE_STOLY integer)");
            // Seeds the single settings row. With HOTEL and WIFI_ON at 0 and POWROT_DO_ZAMOW and
            // SALE_STOLY at 1, a fresh base loads as hotel off and WiFi not always on, with the
            // other two options on.
            fun.mbdms("insert into USTAWIENIA (SERVER_NAME, CARD_NAME, BASE_PATH, HOTEL_PATH, HOTEL_SERVER_NAME, HOTEL, WIFI_ON, SERVER_MOBILE, POWROT_DO_ZAMOW, SALE_STOLY) values('192.168.1.1', '', 'c:\\Program Files\\Lorrerio\\SOGA\\Baza\\gastro.fdb', 'c:\\Program Files\\Lorrerio\\SOHO\\Baza\\hotel.fdb', '192.168.1.1', '0', '0', '192.168.1.1', '1', '1')");

            fun.mbdms("create table SALE (ID_SA integer not null, NAZWA_SA national character varying(50), KOLOR_SA integer not null, NR_SA integer not null, PRIMARY KEY (ID_SA))");

            fun.mbdms("create table STOLY (ID_ST integer not null, ID_SA integer not null, NR_ST integer, X_ST integer, Y_ST integer, KOLOR_ST integer not null, NAZWA_ST national character varying(10), PRIMARY KEY (ID_ST))");

            // ID_R is an identity column, so RACHUNKI rows get their key from the database;
            // POZRACH rows carry that ID_R and are indexed on it.
            fun.mbdms("create table RACHUNKI (ID_R integer identity, ID_RACH integer, ID_FO integer, NR_RACH integer, CALY_NR_RACH national character varying(14), ID_ST integer, POZ_ST integer, ID_UZ integer, WART_BU numeric(10,2), WYS integer, PROBNY integer default 0, PRIMARY KEY (ID_R))");

            fun.mbdms("create table FORMY (ID_FO integer not null, NAZWA_FO national character varying(14), POS integer not null, HOTEL integer not null, RESZTA integer not null)");

            fun.mbdms("create table GRUPY (ID_GR integer not null, NAZWA_GR national character varying(20), PRIMARY KEY (ID_GR))");

            fun.mbdms("create table KOMENTARZE (ID_KO integer not null, KOMENTARZ national character varying(20))");

            fun.mbdms("create table POZRACH (ID_POZRACH integer identity, ID_R integer not null, NR_POZ integer, NR_POZ_KOR integer, ID_TW integer, ILOSC numeric(10,3), WART_JN numeric(10,2), KOD_VAT national character varying(1), WART_JB numeric(10,2), VAT_P numeric(10,2), UPUST_P numeric(10,2), WART_NU numeric(10,2), WART_BU numeric(10,2), WART_VU numeric(10,2), UWAGI_POZ national character varying(40), UPUST_KW numeric(10,2), ZN_WAGA integer, ZN_CENA integer, PRIORYTET integer, ILOSC_POP numeric(10,3), WART_JB_POP numeric(10,2), STR national character varying(1), POM integer)");
            fun.mbdms("create index IN_POZRACH_ID_R on POZRACH (ID_R)");

            // Holds five numbered pairs of CENA_SP_N and CENA_SP_B columns, all defaulting to 0
            // and not null, so a row inserted without prices still has every price column set.
            fun.mbdms("create table TOWARY (ID_TW integer not null, KOD_TW national character varying(20), KOD_VAT national character varying(1), VAT_P numeric(10,2), ID_GR integer not null, ZN_WAGA integer default 0 not null, ZN_CENA integer default 0 not null, PRIORYTET integer, CENA_SP_N_1 numeric(10,2) default 0 not null, CENA_SP_B_1 numeric(10,2) default 0 not null, CENA_SP_N_2 numeric(10,2) default 0 not null, CENA_SP_B_2 numeric(10,2) default 0 not null, CENA_SP_N_3 numeric(10,2) default 0 not null, CENA_SP_B_3 numeric(10,2) default 0 not null, CENA_SP_N_4 numeric(10,2) default 0 not null, CENA_SP_B_4 numeric(10,2) default 0 not null, CENA_SP_N_5 numeric(10,2) default 0 not null, CENA_SP_B_5 numeric(10,2) default 0 not null, PRIMARY KEY (ID_TW))");
            fun.mbdms("create index IN_TOWARY_ID_TW on TOWARY (ID_TW)");
            fun.mbdms("create index IN_TOWARY_ID_GR on TOWARY (ID_GR)");

            fun.mbdms("create table UZYTKOWNICY (ID_UZ integer not null, KOD_UZ national character varying(3), NAME national character varying(30), PASS national character varying(20), STATUS national character varying(20))");

            // TEMP_01 has exactly the POZRACH columns from NR_POZ to POM, in the same order,
            // without ID_POZRACH and ID_R, so the same column list fits both tables.
            fun.mbdms("create table TEMP_01 (NR_POZ integer, NR_POZ_KOR integer, ID_TW integer, ILOSC numeric(10,3), WART_JN numeric(10,2), KOD_VAT national character varying(1), WART_JB numeric(10,2), VAT_P numeric(10,2), UPUST_P numeric(10,2), WART_NU numeric(10,2), WART_BU numeric(10,2), WART_VU numeric(10,2), UWAGI_POZ national character varying(40), UPUST_KW numeric(10,2), ZN_WAGA integer, ZN_CENA integer, PRIORYTET integer, ILOSC_POP numeric(10,3), WART_JB_POP numeric(10,2), STR national character varying(1), POM integer)");

            fun.mbdms("create table BLOKADA (ID_UZ integer, OPER national character varying(8), UPR integer default 0)");

            fun.mbdms("create table BLOKADA_FORMY (ID_UZ integer, ID_FO integer, UPR integer default 0)");

            fun.mbdms("create table HAPPY_HOURS (DT integer default 1 not null, GODZ integer default 0 not null, POZIOM integer default 1 not null)");

            fun.mbdms("create table POZZEST (ID_TW integer not null, POZIOM integer not null, POMIN integer default 0 not null, KONIEC integer default 0 not null)");

            fun.mbdms("create table RECEPTURY (ID_ASORT integer not null, ID_SKLAD integer not null, NR_POZ integer not null, ILOSC numeric(10,3) default 0 not null, POZIOM integer default 0 not null)");

            fun.mbdms("create table PROGRAM (VER_BASE national character varying(10), DANE_AKTUALNE integer, NOWA_BAZA integer, NR_LIC national character varying(20))");
            // PROGRAM gets its one row with DANE_AKTUALNE 0 and NOWA_BAZA 1; SetDaneAktualne,
            // SetNowaBaza and AktualizacjaBazy later read or update this row.
            fun.mbdms("insert into PROGRAM (VER_BASE, DANE_AKTUALNE, NOWA_BAZA, NR_LIC) values(1.19, 0, 1, 'X0000-00001')");

            // The fields are set to match the inserted row, so CzyDaneAktualne and CzyNowaBaza
            // give the right answer without a call to AktualizacjaBazy.
            dane_aktualne = false;
            nowa_baza = true;

            // The statements run one by one with no transaction, and the method returns 1 whenever
            // it gets here.
            return 1;
        }

        //*************************************************************************************************************
        /// <summary>
        /// Sprawdza wersję bazy danych.
        /// Jeżeli wersja bazy różni się od wersji aplikacji, to ostrzega użytkownika,
        /// zwraca -1 i nie zezwala na pracę programu mobilnego.
        /// </summary>
        public static int AktualizacjaBazy()
        {
            // 0 means the stored version matches and the flags were read; -1 means the base must
            // not be used.
            int wynik = 0;

            try
            {
                // The stored version is read as a string; a NULL in VER_BASE makes GetString
                // throw, which leads to the catch below.
                fun.q1ms("select VER_BASE from PROGRAM");
                glob.rekordyms1.Read();
                string wersja_bazy = glob.rekordyms1.GetString(0);
                glob.rekordyms1.Close();

                if (wynik == 1) Mess.DoInformation("Uaktualniono lokalną bazę danych !");

                // These two flags are loaded before the version check, so they reflect the stored
                // row when the versions match; on a mismatch they are overridden below.
                fun.q1ms("select DANE_AKTUALNE, NOWA_BAZA from PROGRAM");
                glob.rekordyms1.Read();
                dane_aktualne = glob.rekordyms1.GetInt32(0) == 1;
                nowa_baza = glob.rekordyms1.GetInt32(1) == 1;
                glob.rekordyms1.Close();

                // string.Compare orders the two version strings as text. A stored value that sorts
                // before nr_wersji_bazy gets the older-base warning, one that sorts after it gets
                // the newer-base warning, and only an exact match leaves wynik at 0.
                if (string.Compare(wersja_bazy, nr_wersji_bazy) < 0)
                {
                    Mess.DoWarning("Wersja bazy danych bonownika jest starsza niż używana aplikacja ! Zamknij aplikację, usuń plik bazy danych bonownika, a następnie ponownie uruchom program SOGA mobile i pobierz ustawienia !");
                    wynik = -1;
                }

                if (string.Compare(wersja_bazy, nr_wersji_bazy) > 0)
                {
                    Mess.DoWarning("Wersja bazy danych bonownika jest nowsza niż używana aplikacja ! Zamknij aplikację i zainstaluj jej nowszą wersję !");
                    wynik = -1;
                }

            }
            catch (Exception)
            {
                // Any exception raised while reading PROGRAM is treated like an older base, with
                // the same warning and the same result.
                Mess.DoWarning("Wersja bazy danych bonownika jest starsza niż używana aplikacja ! Zamknij aplikację, usuń plik bazy danych bonownika, a następnie ponownie uruchom program SOGA mobile i pobierz ustawienia !");
                wynik = -1;
            }

            // The three flags change only in memory here; PROGRAM is not updated, so a later run
            // checks the same stored values again.
            if (wynik == -1)
            {
                baza_do_usuniecia = true;
                nowa_baza = false;
                dane_aktualne = false;
            }

            return wynik;
        }
    }
}
