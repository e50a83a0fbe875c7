/*
 * Runs the main window through its first start, a version check, its terminal settings, the import
 * and the waiter login. Every test starts from Terminal.Nowy, which clears the Firebird sample
 * tables, deletes the local database file and points the settings at the local server. Modal
 * dialogs are answered or closed by the Okna timer, and message-box texts are collected in
 * Okna.Komunikaty for the assertions. Handlers are invoked directly through reflection with
 * Okna.Klik.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace CyvoNo.Tests
{
    public class StartTests
    {
        [Fact]
        public void PierwszyStartTworzyBazePotemJejUzywa()
        {
            Okno_gl okno = Terminal.Nowy();
            Assert.True(File.Exists(Terminal.Plik));
            Assert.Equal("SOGA mobile 1.19c", Okna.Pole<Label>(okno, "labelNazwa").Text);
            // The file was just created and nothing has been imported yet, so the database counts
            // as new and its data as not current.
            Assert.True(Wersja.CzyNowaBaza());
            Assert.False(Wersja.CzyDaneAktualne());
            Assert.True(Konfiguracja.CzySaleStoly());
            Wersja.SetNowaBaza(false);
            okno.Dispose();

            // The second window finds the existing file, so the new-database flag cleared above
            // stays cleared.
            okno = new Okno_gl();
            Assert.False(Wersja.CzyNowaBaza());
            Assert.True(Okna.Pole<Button>(okno, "buttonZaloguj").Enabled);
            // Neither start showed a message box.
            Assert.Empty(Okna.Komunikaty);
        }
    
        [Fact]
        public void StaraBazaNieDopuszczaDoPracy()
        {
            Terminal.Nowy();
            // Lowering the stored database version makes the next window disable login and record
            // a message containing "starsza" as its first text.
            fun.mbdms("update PROGRAM set VER_BASE = '1.18'");
            Okno_gl okno = new Okno_gl();
            Assert.False(Okna.Pole<Button>(okno, "buttonZaloguj").Enabled);
            Assert.Contains("starsza", Okna.Komunikaty[0]);
        }

        [Fact]
        public void UstawieniaTerminalaZostajaPoPonownymStarcie()
        {
            Okno_gl okno = Terminal.Nowy();
            // The card is cleared first so that choosing "lo" below is a real change that must be
            // saved.
            UstawieniaPolaczen.SetKartaWiFi("");
            Okna.Klik(okno, "buttonUstawienia_Click");
            Okna.Pole<ComboBox>(okno, "comboBoxKarta").SelectedItem = "lo";
            foreach (string pole in new[] { "checkBoxWiFi", "checkBoxPowrot", "checkBoxSaleStoly" })
            {
                CheckBox wybor = Okna.Pole<CheckBox>(okno, pole);
                // Klik calls the handler directly, so the check state is flipped by hand first, as
                // a tap would do.
                wybor.Checked = !wybor.Checked;
                Okna.Klik(okno, pole + "_Click");
            }

            // A new window reloads the saved settings, and the assertions then check the values
            // changed above.
            okno = new Okno_gl();
            Assert.Equal("lo", UstawieniaPolaczen.GetKartaWiFi());
            Assert.True(Konfiguracja.CzyWiFiZawszeOn());
            Assert.False(Konfiguracja.CzyPowrotDoZamow());
            Assert.False(Konfiguracja.CzySaleStoly());
        }

        [Fact]
        public void ImportPobieraUstawieniaZSerwera()
        {
            Okno_gl okno = Terminal.Nowy();
            Okna.Klik(okno, "buttonImport_Click");
            Assert.Equal(new[] { "Ustawienia zostały zaimportowane !" }, Okna.Komunikaty);
            Assert.True(Wersja.CzyDaneAktualne());
            // The counts and names come from the sample data on the Firebird server.
            Assert.Equal(5, Terminal.Wartosc("select COUNT(*) from STOLY"));
            Assert.Equal("Sala główna", Terminal.Wartosc("select NAZWA_SA from SALE where ID_SA = 1"));
            Assert.Equal(6, Terminal.Wartosc("select COUNT(*) from TOWARY"));
            // The price comes back boxed as a decimal, so the expected value is written as a
            // decimal literal.
            Assert.Equal(8.00m, Terminal.Wartosc("select CENA_SP_B_1 from TOWARY where ID_TW = 1"));
            // hasło zapisane kodem PASS_POCKET wraca jako cyfry
            Assert.Equal("5678", Terminal.Wartosc("select PASS from UZYTKOWNICY where ID_UZ = 2"));
            Assert.Equal(1, Terminal.Wartosc("select UPR from BLOKADA_FORMY where ID_UZ = 2 and ID_FO = 1"));
            Assert.False(okno.panel1.Visible);
        }

        [Fact]
        public void ImportBezKartyWiFiLubSerweraOstrzega()
        {
            Okno_gl okno = Terminal.Nowy();
            // "brak" is expected to match no adapter, so the import stops at the WiFi card check
            // with the first warning.
            UstawieniaPolaczen.SetKartaWiFi("brak");
            Assert.False(Import.Start(okno));
            UstawieniaPolaczen.SetKartaWiFi("lo");
            // The database path points to no file, so the connection fails with the second
            // warning.
            fun.mbdms("update USTAWIENIA set BASE_PATH = '/nie/ma/takiej.fdb'");
            UstawieniaPolaczen.Load();
            Assert.False(Import.Start(okno));
            // stolik bez położenia na serwerze przerywa import: nic z niego nie zostaje
            fun.mbdms("update USTAWIENIA set BASE_PATH = '" + Terminal.BazaFb + "'");
            UstawieniaPolaczen.Load();
            Terminal.Fb("insert into STOLY (ID_ST, ID_SA, NR_ST, NAZWA_ST, ID_LOK) values (99, 1, 99, '99', 100001)");
            // The finally block removes the extra table row even when the assertion fails, so
            // later tests see the unchanged sample data.
            try { Assert.False(Import.Start(okno)); }
            finally { Terminal.Fb("delete from STOLY where ID_ST = 99"); }
            Assert.Equal(3, Okna.Komunikaty.Count);
            Assert.Contains("karty WiFi", Okna.Komunikaty[0]);
            Assert.Contains("Brak połączenia z bazą", Okna.Komunikaty[1]);
            Assert.Equal("Nastąpił problem z importem ustawień !", Okna.Komunikaty[2]);
            // An empty SALE table shows that the failed import kept none of its rows.
            Assert.Equal(0, Terminal.Wartosc("select COUNT(*) from SALE"));
            Assert.False(okno.panel1.Visible);
            Assert.False(Wersja.CzyDaneAktualne());
        }

        [Fact]
        public void KelnerLogujeSieHaslemIWylogowuje()
        {
            Okno_gl okno = Terminal.Nowy();
            Okna.Klik(okno, "buttonZaloguj_Click");
            Assert.Equal(new[] { "Najpierw pobierz ustawienia z serwera !" }, Okna.Komunikaty);
            Import.Start(okno);
            Okna.Komunikaty.Clear();

            string kelner = null;
            // The queued answer types a wrong password on the Rabil keypad and confirms it.
            Okna.Odpowiedz<Rabil>(r => { r.textBox1.Text = "9999"; r.DialogResult = DialogResult.OK; });
            Okna.Klik(okno, "buttonZaloguj_Click");
            Assert.Equal(new[] { "Nieprawidłowe hasło !" }, Okna.Komunikaty);

            Okna.Odpowiedz<Rabil>(r => { r.textBox1.Text = "1234"; r.DialogResult = DialogResult.OK; });
            // The Rachunki answer reads the waiter label and then logs out, which closes the modal
            // form so that Klik returns.
            Okna.Odpowiedz<Rachunki>(r => { kelner = Okna.Pole<Label>(r, "labelKelner").Text; Okna.Klik(r, "buttonWyloguj_Click"); });
            Okna.Klik(okno, "buttonZaloguj_Click");
            Assert.Equal("Kelner - Anna Kowalska", kelner);
            Assert.Equal(1, Sesja.GetIdUz());
            Assert.Equal(1, Uprawnienia.usuwanie_dowolnego);
            // Only the wrong-password message remains, because the successful login recorded none.
            Assert.Single(Okna.Komunikaty);
        }
    }
}
