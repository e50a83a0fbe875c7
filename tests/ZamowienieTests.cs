/*
 * Covers the order window: opening bills from the keypad or the table picker, editing item lines,
 * Happy Hours pricing, and permission checks for removing sent items and continuing after a trial
 * printout. Dialog answers are queued before the click that opens the dialogs, and answers of one
 * type are used in the order they were registered. Configuration and permission values are changed
 * mid-test to steer which dialog appears and which actions are allowed.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace CyvoNo.Tests
{
    public class ZamowienieTests
    {
        [Fact]
        public void NowyRachunekNaStolikuZKlawiaturyIZSali()
        {
            Rachunki rach = Terminal.Zalogowany();
            // With table rooms turned off, buttonNowy asks for the table number on the Rabil
            // keypad.
            Konfiguracja.SetSaleStoly(false);
            Okna.Odpowiedz<Rabil>(r => Okna.Wpisz(r, "99"));
            Okna.Klik(rach, "buttonNowy_Click");
            Assert.Equal(new[] { "Nie ma takiego stolika !" }, Okna.Komunikaty);
            // Table 99 is rejected, so no bill row is created.
            Assert.Equal(0, Terminal.Wartosc("select COUNT(*) from RACHUNKI"));

            Terminal.NowyRachunek(rach, 2, Terminal.Kawa);
            // rachunek zamknięty bez pozycji znika
            Terminal.NowyRachunek(rach, 3);
            // klawiatura anulowana: żadnego rachunku
            Okna.Odpowiedz<Rabil>(r => r.DialogResult = DialogResult.Cancel);
            Okna.Klik(rach, "buttonNowy_Click");

            // With table rooms turned on, the Sale_stoly picker is used instead. The second room
            // and its first table give table 10 (11) on Taras.
            Konfiguracja.SetSaleStoly(true);
            string naglowek = null;
            Okna.Odpowiedz<Sale_stoly>(s =>
            {
                Okna.Pole<ComboBox>(s, "comboBoxSale").SelectedIndex = 1;
                Okna.Wybierz(s, "listView1", 0);
                Okna.Klik(s, "listView1_ItemActivate");
            });
            // In the order window, button2 opens Ekrany, which adds Schabowy through the next
            // answer. button1 then closes the window.
            Okna.Odpowiedz<Zamowienie>(z => { naglowek = z.label1.Text; Okna.Klik(z, "button2_Click"); Okna.Klik(z, "button1_Click"); });
            Okna.Odpowiedz<Ekrany>(e => Okna.Dodaj(e, Terminal.Schabowy));
            Okna.Klik(rach, "buttonNowy_Click");

            Assert.Equal("Stolik nr 10 (11)", naglowek);
            Assert.Equal(new[] { "2 (11)|-|8,00|#", "10 (11)/Taras|-|25,00|#" }, Okna.Wiersze(rach, "listView1"));
            // Only the message about table 99 was raised. Neither the empty bill for table 3 nor
            // the cancelled keypad added one.
            Assert.Single(Okna.Komunikaty);
        }

        [Fact]
        public void EdycjaZamowieniaIZamkniecie()
        {
            Rachunki rach = Terminal.Zalogowany();
            Konfiguracja.SetSaleStoly(false);
            string[] przed = null, po = null, uwaga = null;
            Color pstrag = Color.Empty, danie = Color.Empty, zwazony = Color.Empty;
            Okna.Odpowiedz<Rabil>(r => Okna.Wpisz(r, "1"));
            Okna.Odpowiedz<Zamowienie>(z =>
            {
                // Each button2 click uses one Ekrany answer, queued in the loop below in the order
                // Kawa, Herbata, Pstrąg, Danie dnia.
                for (int i = 0; i < 4; i++) Okna.Klik(z, "button2_Click");
                przed = Okna.Wiersze(z, "listView1");
                ListView lista = Okna.Pole<ListView>(z, "listView1");
                // Pstrąg (per 100 g) and Danie dnia are both drawn red before they are weighed or
                // priced.
                pstrag = lista.Items[2].ForeColor;
                danie = lista.Items[3].ForeColor;
                // Kawa +1 +1 -1, Herbata usunięta, Pstrąg zważony, Danie dnia wycenione
                Okna.Wybierz(z, "listView1", 0); Okna.Klik(z, "button3_Click");
                Okna.Wybierz(z, "listView1", 0); Okna.Klik(z, "button3_Click");
                Okna.Wybierz(z, "listView1", 0); Okna.Klik(z, "button4_Click");
                Okna.Wybierz(z, "listView1", 1); Okna.Klik(z, "button5_Click");
                // After Herbata is removed, row 1 is Pstrąg. The queued quantity 0,5 turns 12,00
                // into 6,00, and the row turns black.
                Okna.Wybierz(z, "listView1", 1); Okna.Klik(z, "buttonIlosc_Click");
                zwazony = lista.Items[1].ForeColor;
                // Row 2 is Danie dnia, and the next queued answer sets its price to 20.
                Okna.Wybierz(z, "listView1", 2); Okna.Klik(z, "buttonCena_Click");
                Okna.Wybierz(z, "listView1", 0); Okna.Klik(z, "buttonInfo_Click");
                uwaga = Okna.Wiersze(z, "listView1");
                // The comment line inserted under Kawa is now row 1, and button5 removes it again.
                Okna.Wybierz(z, "listView1", 1); Okna.Klik(z, "button5_Click");
                po = Okna.Wiersze(z, "listView1");
                Okna.Klik(z, "button1_Click");
            });
            foreach (int[] towar in new[] { Terminal.Kawa, Terminal.Herbata, Terminal.Pstrag, Terminal.DanieDnia })
            {
                // Each lambda captures its own loop value, so the four answers add four different
                // items.
                Okna.Odpowiedz<Ekrany>(e => Okna.Dodaj(e, towar));
            }
            Okna.Odpowiedz<Rabil>(r => Okna.Wpisz(r, "0,5"));
            Okna.Odpowiedz<Rabil>(r => Okna.Wpisz(r, "20"));
            Okna.Odpowiedz<Komentarze>(k => { k.Controls.OfType<ListBox>().Single().SelectedIndex = 0; Okna.Klik(k, "listBox1_Click"); });
            Okna.Klik(rach, "buttonNowy_Click");

            Assert.Equal(new[] { "1|Kawa|1x|8,00", "2|Herbata|1x|6,00", "3|Pstrąg (100 g)|1x|12,00", "4|Danie dnia|1x|0,00" }, przed);
            Assert.Equal(Color.Red, pstrag);
            Assert.Equal(Color.Red, danie);
            Assert.Equal(Color.Black, zwazony);
            Assert.Equal(new[] { "1|Kawa|2x|16,00", "| * Bez cukru||", "2|Pstrąg (100 g)|0,5x|6,00", "3|Danie dnia|1x|20,00" }, uwaga);
            Assert.Equal(new[] { "1|Kawa|2x|16,00", "2|Pstrąg (100 g)|0,5x|6,00", "3|Danie dnia|1x|20,00" }, po);
            // The bill total is 16 + 6 + 20 = 42,00.
            Assert.Equal(new[] { "1 (11)/Okno|-|42,00|#" }, Okna.Wiersze(rach, "listView1"));
            Assert.Empty(Okna.Komunikaty);
        }
    
        [Fact]
        public void CenaZPoziomuHappyHours()
        {
            Rachunki rach = Terminal.Zalogowany();
            // Adds a Happy Hours entry for today's weekday and the current hour at level 2. Kawa
            // is then priced at 6,00 instead of 8,00.
            fun.mbdms("insert into HAPPY_HOURS (DT, GODZ, POZIOM) values (" + (int)DateTime.Today.DayOfWeek + ", " + DateTime.Now.Hour + ", 2)");
            Terminal.NowyRachunek(rach, 1, Terminal.Kawa);
            Assert.Equal(6.00m, Terminal.Wartosc("select WART_JB from POZRACH where ID_TW = 1"));
            Assert.Equal(new[] { "1 (11)/Okno|-|6,00|#" }, Okna.Wiersze(rach, "listView1"));
        }

        [Fact]
        public void BezUprawnienNieUsuwaIObnizaWyslanychPozycji()
        {
            // Jan ma tylko usuwanie przed zamówieniem (POS_0018)
            Rachunki rach = Terminal.Zalogowany("5678");
            Terminal.NowyRachunek(rach, 1, Terminal.Kawa, Terminal.Herbata, Terminal.Schabowy);
            fun.mbdms("update POZRACH set ILOSC = 3 where NR_POZ < 3");
            // Marks Kawa as already sent by copying its quantity and price into the _POP columns.
            // Herbata stays at 3 unsent pieces.
            fun.mbdms("update POZRACH set ILOSC_POP = ILOSC, WART_JB_POP = WART_JB where NR_POZ = 1");
            string[] lista = null;
            Okna.Odpowiedz<Zamowienie>(z =>
            {
                // On the sent Kawa, both -1 and delete are refused, which produces the two
                // expected messages.
                Okna.Wybierz(z, "listView1", 0); Okna.Klik(z, "button4_Click");
                Okna.Wybierz(z, "listView1", 0); Okna.Klik(z, "button5_Click");
                // Herbata has not been sent, so -1 and delete both work on it.
                Okna.Wybierz(z, "listView1", 1); Okna.Klik(z, "button4_Click");
                Okna.Wybierz(z, "listView1", 1); Okna.Klik(z, "button5_Click");
                // bez żadnego prawa usuwania -1 nie usuwa pozycji z ilością 1
                Uprawnienia.usuwanie_przed_zam = 0;
                Okna.Wybierz(z, "listView1", 1); Okna.Klik(z, "button4_Click");
                lista = Okna.Wiersze(z, "listView1");
                Okna.Klik(z, "button1_Click");
            });
            // The answer above runs in the order window opened by this click on the new bill.
            Okna.Wybierz(rach, "listView1", 0);
            Okna.Klik(rach, "buttonKontynuuj_Click");
            Assert.Equal(new[] { "1|Kawa|3x|24,00", "2|Schabowy|1x|25,00" }, lista);
            Assert.Equal(new[] { "Nie masz uprawnień do tej operacji !", "Nie masz uprawnień do tej operacji !" }, Okna.Komunikaty);
        }

        [Fact]
        public void KontynuacjaPoWydrukuProbnymTylkoZUprawnieniem()
        {
            Rachunki rach = Terminal.Zalogowany("5678");
            // Clicking with no bill selected adds the first message.
            Okna.Klik(rach, "buttonKontynuuj_Click");
            Terminal.NowyRachunek(rach, 1, Terminal.Kawa);
            fun.mbdms("update RACHUNKI set PROBNY = 1");
            // Reloads the list so that the selected row reflects the PROBNY flag set just before.
            rach.filtrow_rach();
            Okna.Wybierz(rach, "listView1", 0);
            Okna.Klik(rach, "buttonKontynuuj_Click");
            Assert.Equal(new[] { "Musisz wybrać rachunek !", "Nie masz uprawnień do modyfikacji po wydruku rachunku próbnego !" }, Okna.Komunikaty);

            // After logging in with code 1234, the same click opens the order window with the
            // original Kawa line.
            Terminal.Okno.Logowanie("1234");
            string[] lista = null;
            Okna.Odpowiedz<Zamowienie>(z => { lista = Okna.Wiersze(z, "listView1"); Okna.Klik(z, "button1_Click"); });
            Okna.Klik(rach, "buttonKontynuuj_Click");
            Assert.Equal(new[] { "1|Kawa|1x|8,00" }, lista);
        }
    }
}
