/*
 * Loads the session user's permission values into static int fields, one per operation code and
 * one per payment form, so the rest of the program reads the fields instead of querying. Load must
 * run once Sesja.GetIdUz returns the current user, because each value comes from Get, which
 * queries BLOKADA by operation code, or from GetForPayform, which queries BLOKADA_FORMY by form
 * ID. Both queries run through fun.q1ms and read the first row of glob.rekordyms1. A user with no
 * matching row gets 0.
 */
using System;

namespace CyvoNo
{
    public class Uprawnienia
    {
        // Blokada operacji
        public static int usuwanie_dowolnego;
        public static int zmiana_priorytetow;

        public static int usuwanie_przed_zam;

        public static int druk_rach_prob;
        public static int zm_po_druk_rach_prob;
        public static int wiele_rach_prob;

        public static int zmiana_wagi;
        public static int zmiana_ceny;

        public static int dziel_po_druk_rach_prob;
        public static int lacz_po_druk_rach_prob;

        public static int rozlicz_z_zerow_poz;
        public static int rozlicz_zerow_rach;

        public static int pl_gotowka;
        public static int pl_przelew;
        public static int pl_karta;
        public static int pl_koszt_firmy;
        public static int pl_hotel;

        /// <summary>
        /// Ładowanie klasicznych uprawnień.
        /// Funkcja wyznacza aktualne uprawnienia użytkownika do aktualnych obiektów.
        /// </summary>
        public static void Load()
        {
            // Usuwanie dowolnej pozycji
            usuwanie_dowolnego = Get("POS_0019");

            // Zmiana priorytetu
            zmiana_priorytetow = Get("POS_0020");

            // Druk rachunków probnych
            druk_rach_prob = Get("POS_0026");

            // Zmiany po druk rachunków probnych
            zm_po_druk_rach_prob = Get("POS_0028");

            // Wiele rachunków probnych
            wiele_rach_prob = Get("POS_0027");

            // Modyfikacja wagi
            zmiana_wagi = Get("POS_0016");

            // Zmiana ceny
            zmiana_ceny = Get("POS_0017");

            // Podział rachunku po wydruku prob
            dziel_po_druk_rach_prob = Get("POS_0030");

            // Laczenie rachunku po wydruku prob
            lacz_po_druk_rach_prob = Get("POS_0031");

            // Rozliczanie zerowej pozycji
            rozlicz_z_zerow_poz = Get("POS_0033");

            // Rozliczanie rachunku zerowego
            rozlicz_zerow_rach = Get("POS_0034");

            // Usuwanie pozycji przed zamówieniem
            usuwanie_przed_zam = Get("POS_0018");

            // Płatności
            pl_koszt_firmy = GetForPayform(99);
            pl_hotel = GetForPayform(49);
            // 03, 01 and 02 are ordinary decimal ints 3, 1 and 2; C# has no octal literals.
            pl_karta = GetForPayform(03);
            pl_gotowka = GetForPayform(01);
            pl_przelew = GetForPayform(02);
        }

        public static int GetForPayform(int fUserId, int fForm) {
            // Only the first row is read; with no row for this user and form the result is 0.
            fun.q1ms("select UPR from BLOKADA_FORMY where (ID_UZ = " + fUserId.ToString() + ") and (ID_FO = " + fForm + ")");
            if (glob.rekordyms1.Read()) {
                return glob.rekordyms1.GetInt32(0);
            }
            else {
                return 0;
            }
        }

        public static int GetForPayform(int fForm)
        {
            // Uses the session user from Sesja.GetIdUz.
            return GetForPayform(Sesja.GetIdUz(), fForm);
        }

        public static int Get(int fUserId, string fOper)
        {
            // Apostrophes are doubled so that the code stays one SQL literal, e.g. A'B becomes
            // 'A''B'; null becomes an empty literal.
            fun.q1ms("select UPR from BLOKADA where (ID_UZ = " + fUserId.ToString() + ") and (OPER = '" + (fOper == null ? "" : fOper.Replace("'", "''")) + "')");
            if (glob.rekordyms1.Read())
            {
                return glob.rekordyms1.GetInt32(0);
            }
            else
            {
                return 0;
            }
        }

        public static int Get(string fOper)
        {
            // Uses the session user from Sesja.GetIdUz.
            return Get(Sesja.GetIdUz(), fOper);
        }
    }
}
