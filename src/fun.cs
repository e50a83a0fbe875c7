/*
 * Shared helpers: rounding to hundredths, plus one-shot statements run on the local SQL CE
 * connection glob.bazams or the Firebird connection glob.bazafb. Query helpers store their readers
 * in glob fields for callers to read, so the relevant connection must already be open. rozliczenia
 * checks on the server that the current RACHUNKI row is still held by this terminal. It then
 * inserts a POCKET_R row and updates the local RACHUNKI row through mbdms. It opens and closes the
 * Firebird connection itself.
 */
using System;
using FirebirdSql.Data.FirebirdClient;
using System.Data.SqlServerCe;

namespace CyvoNo
{
    public static class fun
    {
        // zaokrąglanie do grosza
        public static decimal zaokr2(decimal wartosc)
        {
            double fl;
            // The value is scaled to hundredths as a double and rounded half away from zero. The
            // 0.499999999 threshold treats fractions just below one half, caused by binary
            // representation, as one half. For example, 2.345 becomes 234.5, the fraction 0.5
            // passes the threshold, Ceiling gives 235, and the result is 2.35.
            var doub = Convert.ToDouble(wartosc);
            // zaokrąglenie do grosza
            doub = 100 * doub;
            if (doub > 0)
            {
                fl = Math.Floor(doub);
                fl = doub - fl;
                if (fl >= 0.499999999)
                {
                    fl = Math.Ceiling(doub);
                }
                else
                {
                    fl = Math.Floor(doub);
                }
                doub = fl / 100;
            }
            else if (doub < 0)
            {
                fl = Math.Ceiling(doub);
                fl = doub - fl;
                // Mirrors the positive branch. For example, -2.345 becomes -234.5; Ceiling gives
                // -234 and the difference -0.5 is at most -0.499999999, so Floor gives -235 and
                // the result is -2.35.
                if (fl <= -0.499999999)
                {
                    fl = Math.Floor(doub);
                }
                else
                {
                    fl = Math.Ceiling(doub);
                }
                doub = fl / 100;
            }
            else
            {
                doub = 0;
            }
            // Convert.ToDecimal on a double keeps at most 15 significant digits, which limits
            // precision for very large amounts.
            return Convert.ToDecimal(doub);
        }

        // zapytanie z argumentem string do SQLCE
        public static void mbdms(string zapytanie)
        {
            // Each call runs in its own transaction, committed with CommitMode.Immediate so the
            // change is flushed to the database file before returning. If ExecuteNonQuery throws,
            // the exception reaches the caller and the commit does not run.
            SqlCeTransaction trans = glob.bazams.BeginTransaction();
            var r = glob.bazams.CreateCommand();
            r.CommandText = zapytanie;
            r.Transaction = trans;
            r.ExecuteNonQuery();
            // zatwierdzenie
            trans.Commit(CommitMode.Immediate);
            r.Dispose();
            trans.Dispose();
        }

        // zapytanie z argumentem string do Firebird
        public static void mbdfb(string zapytanie)
        {
            // Same pattern as mbdms but on Firebird, with a plain Commit.
            FbTransaction trans = glob.bazafb.BeginTransaction();
            var r = glob.bazafb.CreateCommand();
            r.CommandText = zapytanie;
            r.Transaction = trans;
            r.ExecuteNonQuery();
            // zatwierdzenie
            trans.Commit();
            r.Dispose();
            trans.Dispose();
        }

        // zapytanie do SQLCE
        public static void q1ms(string zapytanie)
        {
            var r = glob.bazams.CreateCommand();
            r.CommandText = zapytanie;
            // The caller reads the result through glob.rekordyms1. q2ms fills glob.rekordyms2
            // instead, so two results can be held at the same time.
            glob.rekordyms1 = r.ExecuteReader();
            r.Dispose();
        }

        // zapytanie do SQLCE
        public static void q2ms(string zapytanie)
        {
            var r = glob.bazams.CreateCommand();
            r.CommandText = zapytanie;
            glob.rekordyms2 = r.ExecuteReader();
            r.Dispose();
        }

        // zapytanie do Firebird
        public static void q1fb(string zapytanie)
        {
            var r = glob.bazafb.CreateCommand();
            r.CommandText = zapytanie;
            glob.rekordyfb = r.ExecuteReader();
        }

        // rozliczenia / wpłaty
        public static bool rozliczenia(int forma)
        {
            // ok is true only when the POCKET_R row was committed and the local PROBNY update
            // succeeded.
            var ok = false;
            // włącz wifi + poczekaj max 15 sek
            Polaczenia.WlaczWiFi(15, false);
            if (Polaczenia.CzyPolaczony())
            {
                if (Baza.FbPolacz(7)) // polaczenie z baza Firebird
                {
                    try
                    {
                        // sprawdz czy nie przejety rachunek przez inny terminal
                        var fbcom = glob.bazafb.CreateCommand();
                        // Counts server RACHUNKI rows for glob.stolik_akt and glob.poz_st_akt that
                        // carry this terminal's KOMP and have ROZLICZ = 0 and ARCH = 0. A zero
                        // count means no such row remains under this KOMP.
                        fbcom.CommandText = "select COUNT(*) from RACHUNKI";
                        fbcom.CommandText += " where (ID_ST = @id_st) and (POZ_ST = @poz_st)";
                        fbcom.CommandText += " and (KOMP = @komp) and (ROZLICZ = 0) and (ARCH = 0)";
                        fbcom.Parameters.Add("@id_st", glob.stolik_akt.ToString());
                        fbcom.Parameters.Add("@poz_st", glob.poz_st_akt.ToString());
                        fbcom.Parameters.Add("@komp", Sesja.GetKomp());
                        glob.rekordyfb = fbcom.ExecuteReader();
                        glob.rekordyfb.Read();
                        if (glob.rekordyfb.GetInt32(0) > 0)
                        {
                            // The POCKET_R row is written in its own Firebird transaction, with
                            // ETAP fixed at '1'.
                            FbTransaction trans = glob.bazafb.BeginTransaction();
                            var fbins = glob.bazafb.CreateCommand();
                            fbins.Transaction = trans;
                            fbins.CommandText = "insert into POCKET_R (ID_ST, POZ_ST, ID_FO, KOMP, ID_UZ, ETAP, SERVER_MOBILE)";
                            fbins.CommandText += " values(@id_st, @poz_st, @id_fo, @komp, @id_uz, '1', @server_mobile)";
                            fbins.Parameters.Add("@id_st", glob.stolik_akt.ToString());
                            fbins.Parameters.Add("@poz_st", glob.poz_st_akt.ToString());
                            fbins.Parameters.Add("@id_fo", forma.ToString());
                            fbins.Parameters.Add("@komp", Sesja.GetKomp());
                            fbins.Parameters.Add("@id_uz", Sesja.GetIdUz().ToString());
                            fbins.Parameters.Add("@server_mobile", UstawieniaPolaczen.GetSerwerMobile());
                            fbins.ExecuteNonQuery();
                            // zatwierdzenie
                            trans.Commit();
                            fbins.Dispose();
                            trans.Dispose();
                            // glob.probny grows by one per committed request and is stored in
                            // PROBNY of the local row glob.rachunek_akt.
                            glob.probny++;
                            mbdms("update RACHUNKI set PROBNY = " + glob.probny.ToString() + " where ID_R = " + glob.rachunek_akt.ToString());
                            ok = true;
                        }
                        else
                        {
                            // rachunek nie do rozliczenia
                            mbdms("update RACHUNKI set WYS = 3 where ID_R = " + glob.rachunek_akt.ToString());
                            // On the zero-count path the local row gets WYS = 3 before the
                            // warning, and the method returns false.
                            Mess.DoWarning("Rachunek został przejęty przez inny terminal ! Rozliczenie nie jest możliwe !");
                        }
                    }
                    catch (Exception)
                    {
                        Mess.DoWarning("Nastąpił problem z rozliczeniem rachunku !");
                    }
                    // Closed on both the success and exception paths, but only when FbPolacz
                    // succeeded.
                    glob.bazafb.Close();
                }
            }
            // The Wi-Fi turned on at the start is switched off again unless the configuration
            // keeps it always on.
            if (!Konfiguracja.CzyWiFiZawszeOn())
            {
                Polaczenia.wifi_off();
            }
            return ok;
        }


    }


}
