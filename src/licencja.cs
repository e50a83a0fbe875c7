/*
 * Binds this terminal to a licence slot in the TEMP_P table. Sprawdz returns true when a row
 * already holds the value from Sesja.GetKomp(), or when it can claim the free row with the lowest
 * NR; otherwise it shows a warning and returns false.
 */
using FirebirdSql.Data.FirebirdClient;

namespace CyvoNo
{
    class Licencja
    {
        public static bool Sprawdz()
        {
            bool poz = false;
            FbCommand zapLis = glob.bazafb.CreateCommand();

            // A row already carrying this terminal's value means the slot was claimed earlier, so
            // nothing is written.
            zapLis.CommandText = "select NR from TEMP_P where KOMP = @komp";
            zapLis.Parameters.Add("@komp", Sesja.GetKomp());
            FbDataReader rekord = zapLis.ExecuteReader();
            if (rekord.Read())
                poz = true;// sesja zainicjowana
            else
            {
                // Free slots have an empty KOMP, and the lowest NR is taken first: with free rows
                // 3 and 5, row 3 is claimed.
                zapLis.CommandText = "select first 1 NR from TEMP_P where KOMP = '' order by NR";
                rekord = zapLis.ExecuteReader();
                if (rekord.Read())
                {
                    // The chosen row gets this terminal's KOMP inside its own transaction,
                    // committed at once.
                    FbTransaction trans = glob.bazafb.BeginTransaction();
                    FbCommand zapLi = glob.bazafb.CreateCommand();
                    zapLi.Transaction = trans;

                    zapLi.CommandText = "update TEMP_P set KOMP = @komp where NR = @nr";

                        zapLi.Parameters.Add("@komp", Sesja.GetKomp());
                        zapLi.Parameters.Add("@nr", rekord.GetInt32(0));
                    zapLi.ExecuteNonQuery();
                    trans.Commit();
                    poz = true;// ZNALEZIONO NIEUZYWANY TERMINAL
                }
                else
                {// BEZ SESJI    NIE MOZNA UZYWAC PROGRAMU
                    Mess.DoWarning("Przekroczono liczbę terminali przenośnych ! Ich liczba jest większa niż wynika to z wykupionej licencji !");
                } // koniec - // BEZ SESJi
            }
            rekord.Dispose();
            zapLis.Dispose();
            return poz;
         }
    }
}
