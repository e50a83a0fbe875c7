/*
 * Reads and changes bills (RACHUNKI) and their positions (POZRACH) in the local SQL Server CE
 * database held in glob.bazams, and checks bill ownership in the Firebird database in glob.bazafb.
 * Each read opens a command and reader on the shared connection, takes the first column of the
 * first row and disposes both. Each write is built as SQL text and passed to fun.mbdms. A deleted
 * position gets a negative NR_POZ and the later positions move down by one, so the sum and the
 * filtered count skip rows with NR_POZ ≤ 0. Changing a quantity or price stores only the new
 * value, and PrzeliczPozycjeRach then recomputes the position's derived values through the shared
 * static state in Klasy.
 */
using System;
using System.Data.SqlServerCe;
using FirebirdSql.Data.FirebirdClient;

namespace CyvoNo
{
    class Bills
    {
        /// <summary>
        /// Wyznaczenie numeru rachunku, który zostanie nadana przy zapisie
        /// </summary>
        static public int WyznaczNrRachNaStoliku(int identyfikator_stolika)
        {
            // Starts at 10 so that a table with no bills gets position 11; otherwise the result is
            // the highest POZ_ST on that table plus one, e.g. a maximum of 14 gives 15.
            int nr = 10;

            SqlCeCommand sqlCommand = glob.bazams.CreateCommand();

            sqlCommand.CommandText = "select max(POZ_ST) from RACHUNKI where ID_ST = @id_st";
            sqlCommand.Parameters.Add("@id_st", identyfikator_stolika);

            SqlCeDataReader myReader = sqlCommand.ExecuteReader();

            myReader.Read();
            if (!myReader.IsDBNull(0)) {
                // max() comes back as a 64-bit value; Convert.ToInt32 throws OverflowException if
                // it exceeds the int range.
                nr = Convert.ToInt32(myReader.GetInt64(0));
            }

            myReader.Dispose();
            sqlCommand.Dispose();

            nr += 1;
            return nr;
        }

        /// <summary>
        /// Wyznaczenie identyfikatora ostatniego rachunku
        /// </summary>
        /// <returns>Identyfikator ostatniego rachunku</returns>
        public static long IdentyfikatorOstatniegoRach()
        {
            // Stays 0 when RACHUNKI is empty, because max() then yields a single NULL row.
            long identyfikator_rachunku = 0;

            SqlCeCommand sqlCommand = glob.bazams.CreateCommand();

            sqlCommand.CommandText = "select max(ID_R) from RACHUNKI";

            SqlCeDataReader myReader = sqlCommand.ExecuteReader();

            myReader.Read();
            if (!myReader.IsDBNull(0)) {
                identyfikator_rachunku = myReader.GetInt64(0);
            }

            myReader.Dispose();
            sqlCommand.Dispose();

            return identyfikator_rachunku;
        }

        /// <summary>
        /// Obliczanie wartości bruto rachunku
        /// </summary>
        /// <param name="identyfikator_rachunku">Identyfikator rachunku</param>
        /// <returns>Warrtość rachunku</returns>
        public static decimal WyznaczSumeRach(long identyfikator_rachunku)
        {
            decimal suma = 0;

            SqlCeCommand sqlCommand = glob.bazams.CreateCommand();

            // Rows with NR_POZ ≤ 0, such as positions marked by ZaznaczPozycjeDoUsuniecia, are
            // left out of the total; when no rows match, sum() is NULL and 0 is returned.
            sqlCommand.CommandText = "select sum(WART_BU) as WARTB from POZRACH where (NR_POZ > 0) and (ID_R = @id_r)";
            sqlCommand.Parameters.Add("@id_r", identyfikator_rachunku);

            SqlCeDataReader myReader = sqlCommand.ExecuteReader();

            myReader.Read();
            if (!myReader.IsDBNull(0))
            {
                suma = myReader.GetDecimal(0);
            }

            myReader.Dispose();
            sqlCommand.Dispose();

            return suma;
        }

        /// <summary>
        /// Liczba wydruków roboczych rachunku o określonym identyfikatorze
        /// </summary>
        /// <param name="identyfikator_rachunku">Identyfikator rachunku</param>
        /// <returns>Licznba wydruków</returns>
        public static int LiczbaWydrukRachProb(long identyfikator_rachunku)
        {
            int wydruki = 0;

            SqlCeCommand sqlCommand = glob.bazams.CreateCommand();

            // The print count is the bill row's PROBNY column; a NULL value gives 0.
            sqlCommand.CommandText = "select PROBNY from RACHUNKI where ID_R = @id_r";
            sqlCommand.Parameters.Add("@id_r", identyfikator_rachunku);

            SqlCeDataReader myReader = sqlCommand.ExecuteReader();

            myReader.Read();
            if (!myReader.IsDBNull(0))
            {
                wydruki = myReader.GetInt32(0);
            }

            myReader.Dispose();
            sqlCommand.Dispose();

            return wydruki;
        }

        /// <summary>
        /// Wyznaczenie liczby pozycji rachunku
        /// </summary>
        /// <param name="identyfikator_rachunku">Identyfikator rachunku</param>
        /// <param name="wszystkie">true-wszystkie pozycje/false-bez pozycji fiskalnej</param>
        /// <returns>Liczba pozycji</returns>
        static public int WyznaczIloscPozycjiRach(long identyfikator_rachunku, bool wszystkie)
        {
            int ile;

            // With wszystkie the count includes every row of the bill, also rows renumbered below
            // zero; otherwise only rows with a positive NR_POZ and ID_TW > 0 count.
            if (wszystkie) { 
                ile = WyznaczIloscPozycji("POZRACH", "ID_R = " + identyfikator_rachunku.ToString());
            }
            else { 
                ile = WyznaczIloscPozycji("POZRACH", "((NR_POZ > 0) and (ID_TW > 0) and (ID_R = " + identyfikator_rachunku.ToString() + "))");
            }

            return ile;
        }
        
        /// <summary>
        /// Wyznaczenie liczby rekordów tabeli spełniających filtr
        /// </summary>
        /// <param name="tabela">Nazwa tabeli</param>
        /// <param name="filtr">Warunek zapytania</param>
        /// <returns>Liczba pozycji</returns>
        static public int WyznaczIloscPozycji(string tabela, string filtr)
        {
            int ile = 0;

            SqlCeCommand sqlCommand = glob.bazams.CreateCommand();
            // Table and filter are pasted into the statement as given, so filtr must be a bare SQL
            // condition, e.g. POZRACH and ID_R = 7 give select COUNT(*) from POZRACH where ID_R =
            // 7.
            sqlCommand.CommandText = "select COUNT(*) from " + tabela + " where " + filtr;

            SqlCeDataReader myReader = sqlCommand.ExecuteReader();

            myReader.Read();
            if (!myReader.IsDBNull(0)) { 
                ile = myReader.GetInt32(0);
            }

            myReader.Dispose();
            sqlCommand.Dispose();

            return ile;
        }

        /// <summary>
        /// Usunięcie wszystkich pozycji rachunku
        /// </summary>
        /// <param name="identyfikator_rachunku">Identyfikator rachunku</param>
        static public void UsunWszystkiePozycjeRach(long identyfikator_rachunku)
        {
            // Deletes every position row of the bill, including rows already marked with a
            // negative NR_POZ.
            fun.mbdms("delete from POZRACH where ID_R = " + identyfikator_rachunku.ToString());
        }

        static public void UsunRach(long identyfikator_rachunku) {

            // The statement touches only RACHUNKI; the bill's POZRACH rows are removed by
            // UsunWszystkiePozycjeRach.
            fun.mbdms("delete from RACHUNKI where ID_R = " + identyfikator_rachunku.ToString());
        }


        /// <summary>
        /// Zaznaczenie pozycji rachunku do usunięcia
        /// </summary>
        /// <param name="identyfikator_rachunku">Identyfikator rachunku</param>
        /// <param name="nr_poz">Numer pozycji</param>
        static public void ZaznaczPozycjeDoUsuniecia(long identyfikator_rachunku, int nr_poz)
        {
            Random random = new Random();
            // Random.Next(1000, 30000) yields 1000 to 29999, so the marked row gets an NR_POZ from
            // -29999 to -1000, outside the positive numbering that the sum and count filters use.
            int los = random.Next(1000, 30000);

            // Marking must come before the shift, because the shift moves position nr_poz+1 onto
            // nr_poz and the marking update would then hit that row too.
            fun.mbdms("update POZRACH set NR_POZ = '-" + los.ToString() + "', ILOSC = '0' where (NR_POZ = " + nr_poz.ToString() + ") and (ID_R = " + identyfikator_rachunku.ToString() + ")");
            // Closes the gap, e.g. for positions 1 to 4 and nr_poz 2, row 2 has just become
            // something like -15342 with ILOSC 0, and rows 3 and 4 become 2 and 3.
            fun.mbdms("update POZRACH set NR_POZ = NR_POZ - 1 where (NR_POZ > " + nr_poz.ToString() + ") and (ID_R = " + identyfikator_rachunku.ToString() + ")");
        }

        /// <summary>
        /// Zmiana ilości
        /// </summary>
        /// <param name="identyfikator_rachunku">Identyfikator rachunku</param>
        /// <param name="nr_poz">Numer pozycji</param>
        /// <param name="nowa_ilosc">Nowa ilość</param>
        /// <param name="moment_bonowania">true-etap bonowania/false-płatności</param>
        static public void ZmianaIlosciNaPozycji(long identyfikator_rachunku, int nr_poz, decimal nowa_ilosc, bool moment_bonowania)
        {
            // Passes -1 as the weight flag so ZN_WAGA is left unchanged.
            ZmianaIlosciNaPozycji(identyfikator_rachunku, nr_poz, nowa_ilosc, -1, moment_bonowania);
        }

        /// <summary>
        /// Zmiana ilości
        /// </summary>
        /// <param name="identyfikator_rachunku">Identyfikator rachunku</param>
        /// <param name="nr_poz">Numer pozycji</param>
        /// <param name="nowa_ilosc">Nowa ilość</param>
        /// <param name="znacznik_waga">Znacznik wagi (ujemny - bez zmiany)</param>
        /// <param name="moment_bonowania">true-etap bonowania/false-płatności</param>
        static public void ZmianaIlosciNaPozycji(long identyfikator_rachunku, int nr_poz, decimal nowa_ilosc, int znacznik_waga, bool moment_bonowania)
        {
            string zapytanie = "update POZRACH";
            // The decimal is formatted with the current culture and a comma becomes a dot; the
            // quote opened here is closed by the ZN_WAGA part or the where part, e.g. 2,5 with
            // flag 1 on position 3 of bill 42 gives set ILOSC = '2.5', ZN_WAGA = '1' where (NR_POZ
            // = 3) and (ID_R = 42).
            zapytanie = zapytanie + " set ILOSC = '" + nowa_ilosc.ToString().Replace(',', '.');
            if (znacznik_waga >= 0) {
                zapytanie = zapytanie + "', ZN_WAGA = '" + znacznik_waga.ToString();
            }
            zapytanie = zapytanie + "' where (NR_POZ = " + nr_poz.ToString() + ") and (ID_R = " + identyfikator_rachunku.ToString() + ")";
            // Derived columns such as WART_BU are not updated here; PrzeliczPozycjeRach recomputes
            // them from the stored ILOSC.
            fun.mbdms(zapytanie);
        }

        static public void ZmianaCenyNaPozycji(long identyfikator_rachunku, int nr_poz, decimal nowa_cena)
        {
            // Passes -1 so ZN_CENA is left unchanged.
            ZmianaCenyNaPozycji(identyfikator_rachunku, nr_poz, nowa_cena, -1);
        }

        static public void ZmianaCenyNaPozycji(long identyfikator_rachunku, int nr_poz, decimal nowa_cena, int znacznik_cena)
        {
            string zapytanie = "update POZRACH";
            zapytanie = zapytanie + " set WART_JB = '" + nowa_cena.ToString().Replace(',', '.');
            if (znacznik_cena >= 0) {
                zapytanie = zapytanie + "', ZN_CENA = '" + znacznik_cena.ToString();
            }
            // Only rows with ID_TW > 0 change, the same rows PrzeliczPozycjeRach recalculates; the
            // quoting and the comma-to-dot swap work as in ZmianaIlosciNaPozycji.
            zapytanie = zapytanie + "' where (NR_POZ = " + nr_poz.ToString() + ") and (ID_TW > 0) and (ID_R = " + identyfikator_rachunku.ToString() + ")";
            fun.mbdms(zapytanie);
        }

        static public void PrzeliczPozycjeRach(long identyfikator_rachunku, int nr_poz)
        {
            SqlCeCommand sqlCommand = glob.bazams.CreateCommand();

            // The position must exist with ID_TW > 0 and non-null columns, because the first row
            // is read without checking the result of Read.
            sqlCommand.CommandText = "select VAT_P, UPUST_P, ILOSC, WART_JB from POZRACH where (NR_POZ = " + nr_poz.ToString() + ") and (ID_TW > 0) and (ID_R = " + identyfikator_rachunku.ToString() + ")";

            SqlCeDataReader myReader = sqlCommand.ExecuteReader();

            myReader.Read();
            // All four inputs go into the static Klasy state before Oblicz_Brutto runs; Upust_KW
            // is not set because Oblicz_Brutto derives it from WART_JB and UPUST_P.
            Klasy.SetVat_P(myReader.GetDecimal(0));
            Klasy.SetUpust(myReader.GetDecimal(1));
            Klasy.SetIlosc(Convert.ToDouble(myReader.GetDecimal(2)));
            Klasy.SetWart_JB(myReader.GetDecimal(3));

            // Obliczenie brutto i netto jednostkwego
            Klasy.Oblicz_Brutto();

            myReader.Dispose();
            sqlCommand.Dispose();

            //----------

            string zapytanie = "update POZRACH";
            // Only the derived columns are written back, while WART_JB, ILOSC and UPUST_P stay as
            // read; each value has its comma replaced with a dot.
            zapytanie = zapytanie + " set WART_JN = '" + Klasy.GetWart_JN().ToString().Replace(',', '.');
            zapytanie = zapytanie + "', WART_NU = '" + Klasy.GetWart_NU().ToString().Replace(',', '.');
            zapytanie = zapytanie + "', WART_BU = '" + Klasy.GetWart_BU().ToString().Replace(',', '.');
            zapytanie = zapytanie + "', WART_VU = '" + Klasy.GetWart_VU().ToString().Replace(',', '.');
            zapytanie = zapytanie + "' where (NR_POZ = " + nr_poz.ToString() + ") and (ID_TW > 0) and (ID_R = " + identyfikator_rachunku.ToString() + ")";
            fun.mbdms(zapytanie);
        }

        static public void KopiujBazaRach(long identyfikator_rachunku)
        {
            string zapytanie = "insert into TEMP_01";
            // ID_R is not copied, so TEMP_01 rows carry no bill ID; rows already in TEMP_01
            // remain, and STR, read by KopiujRachBaza, is not filled here.
            zapytanie = zapytanie + " (NR_POZ, NR_POZ_KOR, ID_TW, ILOSC, ILOSC_POP, WART_JN, KOD_VAT, WART_JB, WART_JB_POP, VAT_P, UPUST_P, WART_NU, WART_BU, WART_VU, UWAGI_POZ, UPUST_KW, ZN_WAGA, ZN_CENA, PRIORYTET)";
            zapytanie = zapytanie + " select NR_POZ, NR_POZ_KOR, ID_TW, ILOSC, ILOSC_POP, WART_JN, KOD_VAT, WART_JB, WART_JB_POP, VAT_P, UPUST_P, WART_NU, WART_BU, WART_VU, UWAGI_POZ, UPUST_KW, ZN_WAGA, ZN_CENA, PRIORYTET";
            zapytanie = zapytanie + " from POZRACH where ID_R = " + identyfikator_rachunku.ToString();
            fun.mbdms(zapytanie);
        }

        static public void KopiujRachBaza(long identyfikator_rachunku, string co) {
            string zapytanie = "insert into POZRACH";
            zapytanie = zapytanie + " (ID_R,NR_POZ, NR_POZ_KOR, ID_TW, ILOSC, ILOSC_POP, WART_JN, KOD_VAT, WART_JB, WART_JB_POP, VAT_P, UPUST_P, WART_NU, WART_BU, WART_VU, UWAGI_POZ, UPUST_KW, ZN_WAGA, ZN_CENA, PRIORYTET)";
            // Every inserted row gets identyfikator_rachunku as ID_R, and NR_POZ and the other
            // columns are taken unchanged from TEMP_01.
            zapytanie = zapytanie + " select '" + identyfikator_rachunku.ToString() + "', NR_POZ, NR_POZ_KOR, ID_TW, ILOSC, ILOSC_POP, WART_JN, KOD_VAT, WART_JB, WART_JB_POP, VAT_P, UPUST_P, WART_NU, WART_BU, WART_VU, UWAGI_POZ, UPUST_KW, ZN_WAGA, ZN_CENA, PRIORYTET";
            zapytanie = zapytanie + " from TEMP_01";
            // A co of "0" or "1" copies only the TEMP_01 rows whose STR equals it; any other
            // value, including null, copies every row.
            if (co == "0" || co == "1") {
                zapytanie = zapytanie + " where STR = '" + co + "'";
            }
            fun.mbdms(zapytanie);
        }

        static public bool CzyToObcyRach(int identyfikator_stolika, int poz_st)
        {
            bool obcy;
            FbCommand mySQL_Command = glob.bazafb.CreateCommand();
            // Queries the Firebird database: true when a bill exists at this table and table
            // position held by a different KOMP, with ROZLICZ = 0 and ARCH = 0.
            mySQL_Command.CommandText = "select ID_RACH from RACHUNKI" +
                                        " where (ID_ST = " + identyfikator_stolika.ToString() + ") and (POZ_ST = " + poz_st.ToString() + ") and (KOMP <> @komp) and (ROZLICZ = 0) and (ARCH = 0)";
            // A null session KOMP is sent as an empty string.
            mySQL_Command.Parameters.AddWithValue("@komp", Sesja.GetKomp() ?? "");
            FbDataReader myReader = mySQL_Command.ExecuteReader();
            // Read returns true on the first matching row, which is all the check needs.
            obcy = myReader.Read();

            myReader.Dispose();
            mySQL_Command.Dispose();

            return obcy;  
        }

        static public bool CzyToNaszRach(int identyfikator_stolika, int poz_st) {
            bool nasz;
            FbCommand mySQL_Command = glob.bazafb.CreateCommand();
            // Same filters as CzyToObcyRach, except that KOMP must equal the session value.
            mySQL_Command.CommandText = "select ID_RACH from RACHUNKI" +
                                        " where (ID_ST = " + identyfikator_stolika.ToString() + ") and (POZ_ST = " + poz_st.ToString() + ") and (KOMP = @komp) and (ROZLICZ = 0) and (ARCH = 0)";
            mySQL_Command.Parameters.AddWithValue("@komp", Sesja.GetKomp() ?? "");
            FbDataReader myReader = mySQL_Command.ExecuteReader();
            nasz = myReader.Read();

            myReader.Dispose();
            mySQL_Command.Dispose();

            return nasz;

        }
    }
}
