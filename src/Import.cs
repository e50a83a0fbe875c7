/*
 * Copies the terminal's settings from the Firebird server database into the local SQL CE database,
 * and shows progress on the main window while it runs. Start turns on Wi-Fi and connects to
 * Firebird. It then derives idlok from the licence number NR_LIC. For each of twelve tables it
 * deletes the local rows and inserts the server rows, and all of this runs inside one local
 * transaction. The commands fbprog and mscom are reused for every table, so their CommandText and
 * Parameters carry over from one step to the next. If an exception occurs, the local transaction
 * is released uncommitted and Start returns false.
 */
using System;
using System.Data;

using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using System.Data.SqlServerCe;

namespace CyvoNo
{
    class Import
    {
        // importuje ustawienia
        public static bool Start(Okno_gl okno_gl)
        {
            // ok becomes true only after the commit, SetDaneAktualne and the success message.
            // Every other exit returns false: no connection, a failed Firebird connect, or an
            // exception.
            var ok = false;
            // Refresh repaints the panel immediately, before the long blocking work below begins.
            okno_gl.panel1.Visible = true;
            okno_gl.Refresh();
            Polaczenia.WlaczWiFi(15, false); // włącz wifi + poczekaj max 15 sek
            // Without a connection the Firebird work is skipped entirely, and control falls
            // through to hide the panel and return false.
            if (Polaczenia.CzyPolaczony())
            {
                if (Baza.FbPolacz(7)) // polaczenie z baza Firebird
                {
                    // Declared outside the try so the catch can reach it. It stays null if the
                    // failure happens before BeginTransaction, for example while reading the
                    // licence.
                    SqlCeTransaction trans = null;
                    try
                    {
                        okno_gl.progressBar1.Visible = true;
                        // Fourteen equals the number of += 1 steps below: one after the licence
                        // read, eleven after table copies (none after BLOKADA_FORMY), one after
                        // the commit and one after SetDaneAktualne. Adding a step means raising
                        // this value too.
                        okno_gl.progressBar1.Maximum = 14;
                        okno_gl.progressBar1.Value = 0;
                        // pobranie numeru licencji
                        var fbprog = glob.bazafb.CreateCommand();
                        fbprog.CommandText = "select NR_LIC from PROGRAM";
                        var fbrd = fbprog.ExecuteReader();
                        // The result of Read is not checked. If PROGRAM returns no row, GetString
                        // throws and the catch reports the failure.
                        fbrd.Read();
                        // Joins characters 1–4 and 6–10 of NR_LIC, skipping index 0 and index 5.
                        // For example, "X1234-56789" gives "1234" + "56789" = 123456789, and nine
                        // digits always fit in Int32. A value shorter than 11 characters, or with
                        // non-digits in those positions, throws into the catch.
                        var idlok = Convert.ToInt32(fbrd.GetString(0).Substring(1, 4) + fbrd.GetString(0).Substring(6, 5));
                        okno_gl.progressBar1.Value += 1;
                        // Every delete and insert below runs in this one local transaction, so
                        // either all twelve tables are replaced or none is.
                        trans = glob.bazams.BeginTransaction();
                        var mscom = glob.bazams.CreateCommand();
                        // mscom is shared by all steps; only its CommandText and Parameters change
                        // between statements.
                        mscom.Transaction = trans;
                        // sale
                        mscom.CommandText = "delete from SALE";
                        // Local rows are removed first, so each table is rebuilt as an exact copy
                        // of the filtered server rows, including dropping rows the server no
                        // longer has.
                        mscom.ExecuteNonQuery();
                        fbprog.CommandText = "select ID_SA, NAZWA_SA, KOLOR_SA, NR_SA from SALE";
                        fbprog.CommandText += " where ID_LOK = @id_lok";
                        // This @id_lok parameter stays on fbprog and is reused by the STOLY query.
                        // It is cleared before FORMY and added again for HAPPY_HOURS.
                        fbprog.Parameters.Add("@id_lok", idlok);
                        fbrd = fbprog.ExecuteReader();
                        // Reading a NULL column with GetInt32 or GetString throws here, which
                        // aborts the whole import and leaves the local tables as they were.
                        while (fbrd.Read())
                        {
                            // Cleared on every row because mscom is shared and would otherwise
                            // still hold the previous statement's parameters.
                            mscom.Parameters.Clear();
                            mscom.CommandText = "insert into SALE (ID_SA, NAZWA_SA, KOLOR_SA, NR_SA)";
                            mscom.CommandText += " values (@id_sa, @nazwa_sa, @kolor_sa, @nr_sa)";
                            // The ordinals passed to GetInt32 and GetString follow the select list
                            // above, so changing either one requires changing the other.
                            mscom.Parameters.Add("@id_sa", fbrd.GetInt32(0));
                            mscom.Parameters.Add("@nazwa_sa", fbrd.GetString(1));
                            mscom.Parameters.Add("@kolor_sa", fbrd.GetInt32(2));
                            mscom.Parameters.Add("@nr_sa", fbrd.GetInt32(3));
                            mscom.ExecuteNonQuery();
                        }
                        okno_gl.progressBar1.Value += 1;
                        // stoliki
                        mscom.CommandText = "delete from STOLY";
                        mscom.ExecuteNonQuery();
                        fbprog.CommandText = "select ID_ST, ID_SA, NR_ST, X_ST, Y_ST, KOLOR_ST, NAZWA_ST from STOLY";
                        fbprog.CommandText += " where ID_LOK = @id_lok";
                        // No parameter is added here; the query relies on @id_lok still being on
                        // fbprog from the SALE step.
                        fbrd = fbprog.ExecuteReader();
                        while (fbrd.Read())
                        {
                            mscom.Parameters.Clear();
                            mscom.CommandText = "insert into STOLY (ID_ST, ID_SA, NR_ST, X_ST, Y_ST, KOLOR_ST, NAZWA_ST)";
                            mscom.CommandText += " values (@id_st, @id_sa, @nr_st, @x_st, @y_st, @kolor_st, @nazwa_st)";
                            mscom.Parameters.Add("@id_st", fbrd.GetInt32(0));
                            mscom.Parameters.Add("@id_sa", fbrd.GetInt32(1));
                            mscom.Parameters.Add("@nr_st", fbrd.GetInt32(2));
                            mscom.Parameters.Add("@x_st", fbrd.GetInt32(3));
                            mscom.Parameters.Add("@y_st", fbrd.GetInt32(4));
                            mscom.Parameters.Add("@kolor_st", fbrd.GetInt32(5));
                            mscom.Parameters.Add("@nazwa_st", fbrd.GetString(6));
                            mscom.ExecuteNonQuery();
                        }
                        okno_gl.progressBar1.Value += 1;
                        // formy platnosci
                        mscom.CommandText = "delete from FORMY";
                        mscom.ExecuteNonQuery();
                        // Removes @id_lok, since the queries from FORMY through RECEPTURY take no
                        // parameters.
                        fbprog.Parameters.Clear();
                        fbprog.CommandText = "select ID_FO, NAZWA_FO, POS, HOTEL, RESZTA from FORMY";
                        // All payment forms are copied, with no ID_LOK condition.
                        fbrd = fbprog.ExecuteReader();
                        while (fbrd.Read())
                        {
                            mscom.Parameters.Clear();
                            mscom.CommandText = "insert into FORMY (ID_FO, NAZWA_FO, POS, HOTEL, RESZTA)";
                            mscom.CommandText += " values (@id_fo, @nazwa_fo, @pos, @hotel, @reszta)";
                            mscom.Parameters.Add("@id_fo", fbrd.GetInt32(0));
                            mscom.Parameters.Add("@nazwa_fo", fbrd.GetString(1));
                            mscom.Parameters.Add("@pos", fbrd.GetInt32(2));
                            mscom.Parameters.Add("@hotel", fbrd.GetInt32(3));
                            mscom.Parameters.Add("@reszta", fbrd.GetInt32(4));
                            mscom.ExecuteNonQuery();
                        }
                        okno_gl.progressBar1.Value += 1;
                        // grupy towarowe (kategorie)
                        mscom.CommandText = "delete from GRUPY";
                        mscom.ExecuteNonQuery();
                        fbprog.CommandText = "select ID_GR, NAZWA_GR from GRUPY";
                        // Keeps only type 'A' groups that contain at least one type 'A' product on
                        // an EKRANY entry with FUN 1 or 3 and POCKET = 1. This is the same filter
                        // the TOWARY step uses, so each copied group has at least one copied
                        // product.
                        fbprog.CommandText += " where (TYP_GR = 'A')";
                        fbprog.CommandText += " and (ID_GR in (select distinct ID_GR";
                        fbprog.CommandText += " from TOWARY TW inner join EKRANY EK on TW.ID_TW = EK.PAR_1";
                        fbprog.CommandText += " where (TW.TYP_TW = 'A') and ((EK.FUN = 1) or (EK.FUN = 3)) and (POCKET = 1)";
                        fbprog.CommandText += ") )";
                        fbrd = fbprog.ExecuteReader();
                        while (fbrd.Read())
                        {
                            mscom.Parameters.Clear();
                            mscom.CommandText = "insert into GRUPY (ID_GR, NAZWA_GR)";
                            mscom.CommandText += " values (@id_gr, @nazwa_gr)";
                            mscom.Parameters.Add("@id_gr", fbrd.GetInt32(0));
                            mscom.Parameters.Add("@nazwa_gr", fbrd.GetString(1));
                            mscom.ExecuteNonQuery();
                        }
                        okno_gl.progressBar1.Value += 1;
                        // komentarze
                        mscom.CommandText = "delete from KOMENTARZE";
                        mscom.ExecuteNonQuery();
                        fbprog.CommandText = "select ID_KO, KOMENTARZ from KOMENTARZE";
                        // All comments are copied, with no ID_LOK condition.
                        fbrd = fbprog.ExecuteReader();
                        while (fbrd.Read())
                        {
                            mscom.Parameters.Clear();
                            mscom.CommandText = "insert into KOMENTARZE (ID_KO, KOMENTARZ)";
                            mscom.CommandText += " values (@id_ko, @komentarz)";
                            mscom.Parameters.Add("@id_ko", fbrd.GetInt32(0));
                            mscom.Parameters.Add("@komentarz", fbrd.GetString(1));
                            mscom.ExecuteNonQuery();
                        }
                        okno_gl.progressBar1.Value += 1;
                        // towary
                        mscom.CommandText = "delete from TOWARY";
                        mscom.ExecuteNonQuery();
                        // distinct is needed because the join with EKRANY yields one row per
                        // matching screen entry. Without it, a product placed on several entries
                        // would be inserted once for each entry.
                        fbprog.CommandText = "select distinct ID_TW, KOD_TW, KOD_VAT, VAT_P, ID_GR, ZN_WAGA, ZN_CENA, PRIORYTET, CENA_SP_N_1";
                        fbprog.CommandText += ", CENA_SP_B_1, CENA_SP_N_2, CENA_SP_B_2, CENA_SP_N_3, CENA_SP_B_3, CENA_SP_N_4, CENA_SP_B_4";
                        fbprog.CommandText += ", CENA_SP_N_5, CENA_SP_B_5";
                        fbprog.CommandText += " from TOWARY TW inner join EKRANY EK on TW.ID_TW = EK.PAR_1";
                        fbprog.CommandText += " where (TW.TYP_TW = 'A') and ((EK.FUN = 1) or (EK.FUN = 3)) and (TW.POCKET = 1)";
                        fbrd = fbprog.ExecuteReader();
                        while (fbrd.Read())
                        {
                            mscom.Parameters.Clear();
                            mscom.CommandText = "insert into TOWARY (ID_TW, KOD_TW, KOD_VAT, VAT_P, ID_GR, ZN_WAGA, ZN_CENA, PRIORYTET, CENA_SP_N_1, CENA_SP_B_1, CENA_SP_N_2, CENA_SP_B_2, CENA_SP_N_3, CENA_SP_B_3, CENA_SP_N_4, CENA_SP_B_4, CENA_SP_N_5, CENA_SP_B_5)";
                            mscom.CommandText += " values (@id_tw, @kod_tw, @kod_vat, @vat_p, @id_gr, @zn_waga, @zn_cena, @priorytet, @cena_sp_n_1, @cena_sp_b_1, @cena_sp_n_2, @cena_sp_b_2, @cena_sp_n_3, @cena_sp_b_3, @cena_sp_n_4, @cena_sp_b_4, @cena_sp_n_5, @cena_sp_b_5)";
                            mscom.Parameters.Add("@id_tw", fbrd.GetInt32(0));
                            mscom.Parameters.Add("@kod_tw", fbrd.GetString(1));
                            mscom.Parameters.Add("@kod_vat", fbrd.GetString(2));
                            mscom.Parameters.Add("@vat_p", fbrd.GetDecimal(3));
                            mscom.Parameters.Add("@id_gr", fbrd.GetInt32(4));
                            mscom.Parameters.Add("@zn_waga", fbrd.GetInt32(5));
                            mscom.Parameters.Add("@zn_cena", fbrd.GetInt32(6));
                            mscom.Parameters.Add("@priorytet", fbrd.GetInt32(7));
                            mscom.Parameters.Add("@cena_sp_n_1", fbrd.GetDecimal(8));
                            mscom.Parameters.Add("@cena_sp_b_1", fbrd.GetDecimal(9));
                            mscom.Parameters.Add("@cena_sp_n_2", fbrd.GetDecimal(10));
                            mscom.Parameters.Add("@cena_sp_b_2", fbrd.GetDecimal(11));
                            mscom.Parameters.Add("@cena_sp_n_3", fbrd.GetDecimal(12));
                            mscom.Parameters.Add("@cena_sp_b_3", fbrd.GetDecimal(13));
                            mscom.Parameters.Add("@cena_sp_n_4", fbrd.GetDecimal(14));
                            mscom.Parameters.Add("@cena_sp_b_4", fbrd.GetDecimal(15));
                            mscom.Parameters.Add("@cena_sp_n_5", fbrd.GetDecimal(16));
                            mscom.Parameters.Add("@cena_sp_b_5", fbrd.GetDecimal(17));
                            mscom.ExecuteNonQuery();
                        }
                        okno_gl.progressBar1.Value += 1;
                        // pozzest
                        mscom.CommandText = "delete from POZZEST";
                        mscom.ExecuteNonQuery();
                        fbprog.CommandText = "select ID_TW, POZIOM, POMIN, KONIEC from POZZEST";
                        // POZZEST is copied in full, not limited to the products copied above.
                        fbrd = fbprog.ExecuteReader();
                        while (fbrd.Read())
                        {
                            mscom.Parameters.Clear();
                            mscom.CommandText = "insert into POZZEST (ID_TW, POZIOM, POMIN, KONIEC)";
                            mscom.CommandText += " values (@id_tw, @poziom, @pomin, @koniec)";
                            mscom.Parameters.Add("@id_tw", fbrd.GetInt32(0));
                            mscom.Parameters.Add("@poziom", fbrd.GetInt32(1));
                            mscom.Parameters.Add("@pomin", fbrd.GetInt32(2));
                            mscom.Parameters.Add("@koniec", fbrd.GetInt32(3));
                            mscom.ExecuteNonQuery();
                        }
                        okno_gl.progressBar1.Value += 1;
                        // receptury
                        mscom.CommandText = "delete from RECEPTURY";
                        mscom.ExecuteNonQuery();
                        fbprog.CommandText = "select ID_ASORT, ID_SKLAD, NR_POZ, ILOSC, POZIOM";
                        fbprog.CommandText += " from (RECEPTURY REC inner join TOWARY TW on REC.ID_ASORT = TW.ID_TW)";
                        fbprog.CommandText += " inner join EKRANY EK on TW.ID_TW = EK.PAR_1";
                        // Takes recipes for type 'S' products on EKRANY entries with FUN 1 or 3.
                        // There is no POCKET condition and no distinct, so a recipe line is
                        // inserted once for each matching EKRANY row of its product.
                        fbprog.CommandText += " where (TW.TYP_TW = 'S') and ((EK.FUN = 1) or (EK.FUN = 3))";
                        fbrd = fbprog.ExecuteReader();
                        while (fbrd.Read())
                        {
                            mscom.Parameters.Clear();
                            mscom.CommandText = "insert into RECEPTURY (ID_ASORT, ID_SKLAD, NR_POZ, ILOSC, POZIOM)";
                            mscom.CommandText += " values (@id_asort, @id_sklad, @nr_poz, @ilosc, @poziom)";
                            mscom.Parameters.Add("@id_asort", fbrd.GetInt32(0));
                            mscom.Parameters.Add("@id_sklad", fbrd.GetInt32(1));
                            mscom.Parameters.Add("@nr_poz", fbrd.GetInt32(2));
                            mscom.Parameters.Add("@ilosc", fbrd.GetDecimal(3));
                            mscom.Parameters.Add("@poziom", fbrd.GetInt32(4));
                            mscom.ExecuteNonQuery();
                        }
                        okno_gl.progressBar1.Value += 1;
                        // happy hours
                        mscom.CommandText = "delete from HAPPY_HOURS";
                        mscom.ExecuteNonQuery();
                        fbprog.CommandText = "select DT, GODZ, POZIOM from HAPPY_HOURS";
                        fbprog.CommandText += " where ID_LOK = @id_lok";
                        // @id_lok is added again because the FORMY step cleared it. It then stays
                        // in place for UZYTKOWNICY, BLOKADA and BLOKADA_FORMY.
                        fbprog.Parameters.Add("@id_lok", idlok);
                        fbrd = fbprog.ExecuteReader();
                        while (fbrd.Read())
                        {
                            mscom.Parameters.Clear();
                            mscom.CommandText = "insert into HAPPY_HOURS (DT, GODZ, POZIOM)";
                            mscom.CommandText += " values (@dt, @godz, @poziom)";
                            mscom.Parameters.Add("@dt", fbrd.GetInt32(0));
                            mscom.Parameters.Add("@godz", fbrd.GetInt32(1));
                            mscom.Parameters.Add("@poziom", fbrd.GetInt32(2));
                            mscom.ExecuteNonQuery();
                        }
                        okno_gl.progressBar1.Value += 1;
                        // uzytkownicy
                        mscom.CommandText = "delete from UZYTKOWNICY";
                        mscom.ExecuteNonQuery();
                        fbprog.CommandText = "select ID_UZ, KOD_UZ, NAME, PASS_POCKET, STATUS from UZYTKOWNICY";
                        // Only users with ARCH = 0 for this idlok are copied.
                        fbprog.CommandText += " where (ID_LOK = @id_lok) and (ARCH = 0)";
                        fbrd = fbprog.ExecuteReader();
                        while (fbrd.Read())
                        {
                            mscom.Parameters.Clear();
                            mscom.CommandText = "insert into UZYTKOWNICY (ID_UZ, KOD_UZ, NAME, PASS, STATUS)";
                            mscom.CommandText += " values (@id_uz, @kod_uz, @name, @pass, @status)";
                            mscom.Parameters.Add("@id_uz", fbrd.GetInt32(0));
                            mscom.Parameters.Add("@kod_uz", fbrd.GetString(1));
                            mscom.Parameters.Add("@name", fbrd.GetString(2));
                            // The server's PASS_POCKET value goes into the local PASS column with
                            // ten specific characters each replaced by a digit; for example 'z'
                            // becomes '1' and 'ą' becomes '0'. Other characters pass through
                            // unchanged. Each call targets a non-digit and produces a digit, so
                            // the order of the calls does not affect the result.
                            mscom.Parameters.Add("@pass", fbrd.GetString(3).Replace('z', '1').Replace('ó', '2').Replace(';', '3')
                                .Replace('t', '4').Replace('%', '5').Replace('@', '6').Replace('ć', '7').Replace('ź', '8').Replace('U', '9')
                                .Replace('ą', '0'));
                            mscom.Parameters.Add("@status", fbrd.GetString(4));
                            mscom.ExecuteNonQuery();
                        }
                        okno_gl.progressBar1.Value += 1;
                        // blokada
                        mscom.CommandText = "delete from BLOKADA";
                        mscom.ExecuteNonQuery();
                        fbprog.CommandText = "select ID_UZ, OPER, UPR from BLOKADA";
                        // Only BLOKADA rows whose OPER begins with 'POS' are copied.
                        fbprog.CommandText += " where (ID_LOK = @id_lok) and (OPER like 'POS%')";
                        fbrd = fbprog.ExecuteReader();
                        while (fbrd.Read())
                        {
                            mscom.Parameters.Clear();
                            mscom.CommandText = "insert into BLOKADA (ID_UZ, OPER, UPR)";
                            mscom.CommandText += " values (@id_uz, @oper, @upr)";
                            mscom.Parameters.Add("@id_uz", fbrd.GetInt32(0));
                            mscom.Parameters.Add("@oper", fbrd.GetString(1));
                            mscom.Parameters.Add("@upr", fbrd.GetInt32(2));
                            mscom.ExecuteNonQuery();
                        }
                        okno_gl.progressBar1.Value += 1;
                        // blokada_formy
                        mscom.CommandText = "delete from BLOKADA_FORMY";
                        mscom.ExecuteNonQuery();
                        fbprog.CommandText = "select ID_UZ, ID_FO, UPR from BLOKADA_FORMY";
                        fbprog.CommandText += " where ID_LOK = @id_lok";
                        fbrd = fbprog.ExecuteReader();
                        while (fbrd.Read())
                        {
                            mscom.Parameters.Clear();
                            mscom.CommandText = "insert into BLOKADA_FORMY (ID_UZ, ID_FO, UPR)";
                            mscom.CommandText += " values (@id_uz, @id_fo, @upr)";
                            mscom.Parameters.Add("@id_uz", fbrd.GetInt32(0));
                            mscom.Parameters.Add("@id_fo", fbrd.GetInt32(1));
                            mscom.Parameters.Add("@upr", fbrd.GetInt32(2));
                            mscom.ExecuteNonQuery();
                        }
                        // zatwierdzenie
                        trans.Commit();
                        // The commit comes before SetDaneAktualne, so that call is reached only
                        // once the new data is stored. If SetDaneAktualne or the message throws,
                        // the data stays committed but Start still returns false.
                        okno_gl.progressBar1.Value += 1;
                        // ustaw datę ostatniego importu
                        Wersja.SetDaneAktualne(true);
                        okno_gl.progressBar1.Value += 1;
                        Mess.DoInformation("Ustawienia zostały zaimportowane !");
                        ok = true;
                    }
                    catch (Exception)
                    {
                        // zwolnienie niezatwierdzonej transakcji cofa ją: dotychczasowe ustawienia terminala zostają
                        if (trans != null) trans.Dispose();
                        // Only a general warning is shown; the exception details are discarded.
                        Mess.DoWarning("Nastąpił problem z importem ustawień !");
                    }
                }
                // Runs whenever the connectivity check passed, including when FbPolacz returned
                // false, so glob.bazafb is closed and disposed on every path that reached the
                // connect attempt.
                glob.bazafb.Close();
                glob.bazafb.Dispose();
            }
            // Runs on every path, including the no-connection path, so the panel and progress bar
            // are always hidden when Start returns.
            okno_gl.progressBar1.Visible = false;
            okno_gl.panel1.Visible = false;
            // The Wi-Fi turned on at the start is switched off again unless the configuration says
            // to keep it always on.
            if (!Konfiguracja.CzyWiFiZawszeOn())
            {
                Polaczenia.wifi_off();
            }
            return ok;
        }
    }
}
