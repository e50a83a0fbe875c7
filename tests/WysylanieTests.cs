/*
 * Exercises the bill-list window's send, delete, settle, split and merge actions end to end. Each
 * test logs in, builds orders, clicks window handlers by name, and then checks three things: the
 * rows the window shows, the messages it collected, and the row counts in the server-side tables.
 * Dialog answers are registered before the click that opens the dialog. The answers run during
 * that later click, which is why captured locals are only asserted after it. Most tests insert the
 * TEMP_P row first, because sending without it fails.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CyvoNo.Tests
{
    public class WysylanieTests
    {
        /// <summary>
        /// Inserts the TEMP_P row with NR 3. After a successful send, this row is expected to carry
        /// the session's computer name.
        /// </summary>
        private static void WolnaLicencja()
        {
            Terminal.Fb("insert into TEMP_P values (3, '')");
        }

        /// <summary>
        /// Counts rows in a table that match a raw SQL condition. The result comes back as an
        /// object, so the tests compare it with long literals such as 0L.
        /// </summary>
        private static object IleNaSerwerze(string tabela, string warunek)
        {
            return Terminal.Fb("select count(*) from " + tabela + " where " + warunek);
        }

        [Fact]
        public void WyslanieZamowieniaNaSerwer()
        {
            // Sends two items before the TEMP_P row exists, then sends again after inserting it.
            // The test checks that only the second send reaches the server.
            Rachunki rach = Terminal.Zalogowany();
            Terminal.NowyRachunek(rach, 1, Terminal.Kawa, Terminal.Herbata);
            Okna.Klik(rach, "buttonWyslij_Click");
            // The first send yields two messages, and the second one reports that the command was
            // not carried out. POCKET stays empty.
            Assert.Equal(2, Okna.Komunikaty.Count);
            Assert.Contains("Polecenie nie zostało wykonane", Okna.Komunikaty[1]);
            Assert.Equal(0L, IleNaSerwerze("POCKET", "1 = 1"));

            // Messages are cleared so that the empty check after the retry covers only the second
            // send.
            Okna.Komunikaty.Clear();
            WolnaLicencja();
            Okna.Klik(rach, "buttonWyslij_Click");
            Assert.Empty(Okna.Komunikaty);
            Assert.Equal(Sesja.GetKomp(), Terminal.Fb("select KOMP from TEMP_P where NR = 3"));
            // Two items with quantity 1 were sent, so TEMP_11 gets two rows. Their WART_BU sum is
            // 8,00 for Kawa plus 6,00 for Herbata, giving the 14,00 shown in the list row.
            Assert.Equal(1L, IleNaSerwerze("POCKET", "ETAP = 2 and ID_ST = 1 and POZ_ST = 11 and ID_UZ = 1"));
            Assert.Equal(2L, IleNaSerwerze("TEMP_11", "ILOSC = 1 and ILOSC_POP = 0"));
            Assert.Equal(14.00m, Terminal.Fb("select sum(WART_BU) from TEMP_11"));
            Assert.Equal(1L, IleNaSerwerze("RACHUNKI", "ID_ST = 1 and POZ_ST = 11 and KOMP = '" + Sesja.GetKomp() + "'"));
            // After sending, every POZRACH row has ILOSC equal to ILOSC_POP, and the status column
            // of the list row becomes empty.
            Assert.Equal(0, Terminal.Wartosc("select COUNT(*) from POZRACH where ILOSC <> ILOSC_POP"));
            Assert.Equal(new[] { "1 (11)/Okno|-|14,00|" }, Okna.Wiersze(rach, "listView1"));
        }

        [Fact]
        public void RachunekInnegoTerminalaNieJestWysylany()
        {
            Rachunki rach = Terminal.Zalogowany();
            WolnaLicencja();
            Terminal.NowyRachunek(rach, 1, Terminal.Kawa);
            Okna.Klik(rach, "buttonWyslij_Click");
            // stolik 2 (11) zajął inny terminal, a wysłany 1 (11) przejął inny terminal po wysłaniu
            Terminal.Fb("insert into RACHUNKI (ID_ST, POZ_ST, KOMP, ROZLICZ, ARCH) values (2, 11, 'INNY', 0, 0)");
            Terminal.Fb("update RACHUNKI set KOMP = 'INNY' where ID_ST = 1");
            Terminal.NowyRachunek(rach, 2, Terminal.Kawa);
            // This answer runs in the Zamowienie opened by buttonKontynuuj below. It selects Kawa
            // and clicks button3, which takes the bill for table 1 from 8,00 to 16,00 before the
            // second send.
            Okna.Odpowiedz<Zamowienie>(z => { Okna.Wybierz(z, "listView1", 0); Okna.Klik(z, "button3_Click"); Okna.Klik(z, "button1_Click"); });
            Okna.Wybierz(rach, "listView1", 0);
            Okna.Klik(rach, "buttonKontynuuj_Click");
            Okna.Klik(rach, "buttonWyslij_Click");
            // Table 1 now belongs to 'INNY', so its bill is marked "!!!" and is not sent, and
            // POCKET still holds only the first send's row. The new bill for table 2 shows "##".
            Assert.Equal(new[] { "1 (11)/Okno|-|16,00|!!!", "2 (11)|-|8,00|##" }, Okna.Wiersze(rach, "listView1"));
            Assert.Equal(1L, IleNaSerwerze("POCKET", "1 = 1"));

            // usuwanie: tylko rachunek odrzucony (!!!), po potwierdzeniu
            Okna.Wybierz(rach, "listView1", 1);
            // Deleting the unrejected bill for table 2 is refused with a message. Only the "!!!"
            // row can go through menuItem1.
            Okna.Klik(rach, "menuItem1_Click");
            Assert.Equal(new[] { "Tego rachunku nie można usunąć w ten sposób !" }, Okna.Komunikaty);
            Okna.Wybierz(rach, "listView1", 0);
            Okna.Klik(rach, "menuItem1_Click");
            // button7 leaves both rows in place. Only button6 removes the rejected bill.
            Okna.Klik(rach, "button7_Click");
            Assert.Equal(2, Okna.Wiersze(rach, "listView1").Length);
            Okna.Wybierz(rach, "listView1", 0);
            Okna.Klik(rach, "menuItem1_Click");
            Okna.Klik(rach, "button6_Click");
            Assert.Equal(new[] { "2 (11)|-|8,00|##" }, Okna.Wiersze(rach, "listView1"));
            // The only POZRACH row left is the Kawa on table 2.
            Assert.Equal(1, Terminal.Wartosc("select COUNT(*) from POZRACH"));
        }

        [Fact]
        public void RozliczenieRachunku()
        {
            Rachunki rach = Terminal.Zalogowany();
            WolnaLicencja();
            Terminal.NowyRachunek(rach, 1, Terminal.Kawa);
            // Danie dnia has no price yet, so the bill for table 2 (row 1) can't be settled. This
            // is the one message the test expects.
            Terminal.NowyRachunek(rach, 2, Terminal.DanieDnia);
            Okna.Klik(rach, "buttonWyslij_Click");
            Okna.Wybierz(rach, "listView1", 1);
            Okna.Klik(rach, "buttonRozlicz_Click");
            Assert.Equal(new[] { "Nie można rozliczyć rachunku, na którym pozostały niewycenione pozycje !" }, Okna.Komunikaty);

            string stolik = null, suma = null, formy = null;
            // Captures the Rozliczenie window's table label, total and payment buttons in display
            // order, then pays by clicking Gotówka.
            Okna.Odpowiedz<Rozliczenie>(r =>
            {
                stolik = r.label1.Text;
                suma = r.label3.Text;
                formy = string.Join(",", r.Controls.OfType<Button>().Select(b => b.Text));
                r.Controls.OfType<Button>().Single(b => b.Text == "Gotówka").PerformClick();
            });
            Okna.Wybierz(rach, "listView1", 0);
            Okna.Klik(rach, "buttonRozlicz_Click");
            Assert.Equal("Stolik nr 1 (11)", stolik);
            Assert.Equal("8,00", suma);
            Assert.Equal("Anuluj,Gotówka,Przelew,Karta,Koszt firmy", formy);
            // Settling adds a POCKET_R row for table 1 and sets PROBNY on the bill.
            Assert.Equal(1L, IleNaSerwerze("POCKET_R", "ID_ST = 1 and POZ_ST = 11 and ID_FO = 1 and ID_UZ = 1 and ETAP = 1"));
            Assert.Equal(1, Terminal.Wartosc("select PROBNY from RACHUNKI where ID_ST = 1"));
            Assert.Single(Okna.Komunikaty);
        }

        [Fact]
        public void RozliczenieOdmowione()
        {
            // Jan płaci tylko gotówką
            Rachunki rach = Terminal.Zalogowany("5678");
            WolnaLicencja();
            Terminal.NowyRachunek(rach, 1, Terminal.Kawa);
            Okna.Klik(rach, "buttonWyslij_Click");
            // Every bill is reassigned to another terminal before the Rozliczenie window opens.
            Terminal.Fb("update RACHUNKI set KOMP = 'INNY'");
            Okna.Odpowiedz<Rozliczenie>(r =>
            {
                // Three payment attempts produce the three messages in order: Karta is refused for
                // lack of rights, Gotówka on a zero value is refused, and Gotówka on 8,00 is
                // refused because the bill was taken over. The zero-value check therefore fires
                // before the ownership check, since the takeover was already in place at the first
                // Gotówka click.
                r.Controls.OfType<Button>().Single(b => b.Text == "Karta").PerformClick();
                fun.mbdms("update POZRACH set WART_BU = 0");
                r.Controls.OfType<Button>().Single(b => b.Text == "Gotówka").PerformClick();
                fun.mbdms("update POZRACH set WART_BU = 8");
                r.Controls.OfType<Button>().Single(b => b.Text == "Gotówka").PerformClick();
                Okna.Klik(r, "buttonAnuluj_Click");
            });
            Okna.Wybierz(rach, "listView1", 0);
            Okna.Klik(rach, "buttonRozlicz_Click");
            Assert.Equal(3, Okna.Komunikaty.Count);
            Assert.Equal("Nie masz uprawnień do tej formy płatności !", Okna.Komunikaty[0]);
            Assert.Equal("Nie masz uprawnień do rozliczenia rachunku zerowego !", Okna.Komunikaty[1]);
            Assert.StartsWith("Rachunek został przejęty przez inny terminal", Okna.Komunikaty[2]);
            // Nothing is settled, and the row stays marked "!!!".
            Assert.Equal(0L, IleNaSerwerze("POCKET_R", "1 = 1"));
            Assert.Equal(new[] { "1 (11)/Okno|-|8,00|!!!" }, Okna.Wiersze(rach, "listView1"));
        }

        [Fact]
        public void PodzialRachunku()
        {
            Rachunki rach = Terminal.Zalogowany();
            WolnaLicencja();
            Terminal.NowyRachunek(rach, 1, Terminal.Kawa, Terminal.Herbata, Terminal.Schabowy);
            // Raises Kawa to 3 pieces worth 24,00, so the bill totals 24 + 6 + 25 = 55,00 before
            // the split.
            fun.mbdms("update POZRACH set ILOSC = 3, WART_BU = 24 where ID_TW = 1");
            Okna.Klik(rach, "buttonWyslij_Click");
            string[] gora = null, dol = null;
            string sumy = null;
            Okna.Odpowiedz<Podzial>(p =>
            {
                // Moves items back and forth between the two lists. It ends with 2 Kawa and
                // Herbata on top (16 + 6 = 22,00) and 1 Kawa and Schabowy below (8 + 25 = 33,00);
                // the two totals add up to the original 55,00.
                Okna.Wybierz(p, "listView1", 1); Okna.Klik(p, "buttonAll1To2_Click");
                Okna.Wybierz(p, "listView1", 0); Okna.Klik(p, "button1To2_Click");
                Okna.Wybierz(p, "listView2", 1); Okna.Klik(p, "button2To1_Click");
                Okna.Wybierz(p, "listView2", 0); Okna.Klik(p, "buttonAll2To1_Click");
                Okna.Wybierz(p, "listView1", 1); Okna.Klik(p, "buttonAll1To2_Click");
                gora = Okna.Wiersze(p, "listView1");
                dol = Okna.Wiersze(p, "listView2");
                sumy = Okna.Pole<Label>(p, "label3").Text + "/" + Okna.Pole<Label>(p, "label4").Text;
                Okna.Klik(p, "buttonPodziel_Click");
            });
            // Three keypad answers are queued and used in order. The final message list contains
            // one invalid-quantity message.
            Okna.Odpowiedz<Rabil>(r => Okna.Wpisz(r, "-1"));
            Okna.Odpowiedz<Rabil>(r => Okna.Wpisz(r, "2"));
            Okna.Odpowiedz<Rabil>(r => Okna.Wpisz(r, "1"));
            // The first menuItem2 click has no bill selected and only produces "Musisz wybrać
            // rachunek !".
            Okna.Klik(rach, "menuItem2_Click");
            Okna.Wybierz(rach, "listView1", 0);
            Okna.Klik(rach, "menuItem2_Click");
            Assert.Equal(new[] { "1|Kawa|2x|16,00", "2|Herbata|1x|6,00" }, gora);
            Assert.Equal(new[] { "1|Kawa|1x|8,00", "2|Schabowy|1x|25,00" }, dol);
            Assert.Equal("22,00/33,00", sumy);
            // After the split, the lower half becomes a second bill, 1 (12).
            Assert.Equal(new[] { "1 (11)/Okno|-|22,00|/", "1 (12)/Okno|-|33,00|/" }, Okna.Wiersze(rach, "listView1"));

            Okna.Klik(rach, "buttonWyslij_Click");
            // Sending both halves creates two POCKET rows with ETAP 5, carrying the four split
            // item lines between them.
            Assert.Equal(2L, IleNaSerwerze("POCKET", "ETAP = 5"));
            Assert.Equal(4L, IleNaSerwerze("TEMP_11", "ID_POCKET in (select ID_POCKET from POCKET where ETAP = 5)"));
            Assert.Equal(new[] { "1 (11)/Okno|-|22,00|", "1 (12)/Okno|-|33,00|" }, Okna.Wiersze(rach, "listView1"));
            Assert.Equal(new[] { "Musisz wybrać rachunek !", "Nieprawidłowa ilość !" }, Okna.Komunikaty);
        }

        [Fact]
        public void PolaczenieRachunkow()
        {
            Rachunki rach = Terminal.Zalogowany();
            WolnaLicencja();
            Terminal.NowyRachunek(rach, 1, Terminal.Kawa);
            Terminal.NowyRachunek(rach, 2, Terminal.Herbata, Terminal.Schabowy);
            Okna.Klik(rach, "buttonWyslij_Click");
            rach.Show();
            // The first menuItem9 click without a selection adds the one expected message.
            Okna.Klik(rach, "menuItem9_Click");
            Okna.Wybierz(rach, "listView1", 0);
            Okna.Klik(rach, "menuItem9_Click");
            Okna.Wybierz(rach, "listView1", 1);
            // Activating row 1 merges the bill for table 1 into table 2. Table 1 drops to 0,00 and
            // table 2 grows to 6 + 25 + 8 = 39,00.
            Okna.Klik(rach, "listView1_ItemActivate");
            Assert.Equal(new[] { "1 (11)/Okno|-|0,00|/", "2 (11)|-|39,00|/" }, Okna.Wiersze(rach, "listView1"));
            // The moved Kawa is appended after the two existing items, so it becomes position 3.
            Assert.Equal(3, Terminal.Wartosc("select max(NR_POZ) from POZRACH where ID_TW = 1"));

            Okna.Klik(rach, "buttonWyslij_Click");
            rach.Close();
            Assert.Equal(new[] { "2 (11)|-|39,00|" }, Okna.Wiersze(rach, "listView1"));
            // After sending, the emptied table 1 bill disappears. The latest ETAP 5 POCKET row
            // carries all three item lines of the merged bill.
            Assert.Equal(3L, IleNaSerwerze("TEMP_11", "ID_POCKET = (select max(ID_POCKET) from POCKET where ETAP = 5)"));
            Assert.Equal(new[] { "Musisz wybrać rachunek !" }, Okna.Komunikaty);
        }
    }
}
