using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using Xunit;

// Program trzyma stan w polach statycznych (glob, Sesja, Konfiguracja): testy idą po kolei
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CyvoNo.Tests
{
    /// <summary>
    /// Odpowiada za kelnera na okna modalne: zegar na wątku testu zamyka komunikaty, zapisując ich
    /// treść, a inne okna oddaje kolejnym odpowiedziom z kolejki. Okno, na które nie ma odpowiedzi,
    /// zostaje zamknięte (Cancel), więc test nigdy nie czeka.
    /// </summary>
    static class Okna
    {
        public static readonly List<string> Komunikaty = new List<string>();
        private static readonly Queue<KeyValuePair<Type, Action<Form>>> odpowiedzi = new Queue<KeyValuePair<Type, Action<Form>>>();
        private static readonly HashSet<Form> obsluzone = new HashSet<Form>();
        private static Timer zegar;
        private const BindingFlags Wszystkie = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        public static void Start()
        {
            Komunikaty.Clear();
            odpowiedzi.Clear();
            obsluzone.Clear();
            if (zegar != null) zegar.Dispose();
            zegar = new Timer();
            zegar.Interval = 30;
            zegar.Tick += delegate { Obsluz(); };
            zegar.Start();
        }

        public static void Odpowiedz<T>(Action<T> odpowiedz) where T : Form
        {
            odpowiedzi.Enqueue(new KeyValuePair<Type, Action<Form>>(typeof(T), f => odpowiedz((T)f)));
        }

        private static void Obsluz()
        {
            Form okno = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !obsluzone.Contains(f));
            if (okno == null) return;
            obsluzone.Add(okno);
            FieldInfo tekst = okno.GetType().GetField("msgbox_text", Wszystkie);
            if (tekst != null)
            {
                Komunikaty.Add((string)tekst.GetValue(okno));
                okno.Close();
            }
            else if (odpowiedzi.Count > 0 && odpowiedzi.Peek().Key == okno.GetType())
            {
                // poza obsługą zegara, bo zegar Mono nie tyka, dopóki jego obsługa trwa, a odpowiedź
                // może otworzyć kolejne okno modalne
                Action<Form> odpowiedz = odpowiedzi.Dequeue().Value;
                okno.BeginInvoke((MethodInvoker)delegate
                {
                    try { odpowiedz(okno); }
                    catch (Exception e) { Komunikaty.Add("błąd odpowiedzi: " + e); okno.DialogResult = DialogResult.Cancel; }
                });
            }
            else
            {
                Komunikaty.Add("nieoczekiwane okno " + okno.GetType().Name);
                okno.DialogResult = DialogResult.Cancel;
            }
        }

        public static T Pole<T>(object obiekt, string nazwa)
        {
            return (T)obiekt.GetType().GetField(nazwa, Wszystkie).GetValue(obiekt);
        }

        /// <summary>Wywołuje obsługę zdarzenia okna, jak kliknięcie kelnera.</summary>
        public static void Klik(object obiekt, string metoda)
        {
            try { obiekt.GetType().GetMethod(metoda, Wszystkie).Invoke(obiekt, new object[] { null, EventArgs.Empty }); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>Zaznacza wiersz listy okna, jak dotknięcie rysikiem.</summary>
        public static void Wybierz(object obiekt, string lista, int wiersz)
        {
            ListView widok = Pole<ListView>(obiekt, lista);
            widok.Items[wiersz].Focused = true;
            widok.Items[wiersz].Selected = true;
        }

        /// <summary>Wpisuje tekst na klawiaturze i zatwierdza (OK).</summary>
        public static void Wpisz(Rabil klawiatura, string tekst)
        {
            klawiatura.textBox1.Text = tekst;
            klawiatura.DialogResult = DialogResult.OK;
        }

        /// <summary>Wybiera w oknie Ekrany towar z grupy (grupy i towary w kolejności nazw).</summary>
        public static void Dodaj(Ekrany ekrany, int[] towar)
        {
            Pole<ComboBox>(ekrany, "comboBoxGrupy").SelectedIndex = towar[0];
            Wybierz(ekrany, "listView1", towar[1]);
            Klik(ekrany, "listView1_ItemActivate");
        }

        public static string[] Wiersze(object obiekt, string lista)
        {
            return Pole<ListView>(obiekt, lista).Items.Cast<ListViewItem>()
                .Select(w => string.Join("|", w.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(4).Select(s => s.Text))).ToArray();
        }
    }

    /// <summary>
    /// Terminal w stanie, w jakim zostawia go kelner: nowa baza obok programu, ustawienia
    /// skierowane na zastępczy serwer Firebird (karta "lo"), import, logowanie.
    /// </summary>
    static class Terminal
    {
        public const string BazaFb = "/var/lib/firebird/3.0/data/cyvono.fdb";

        public static string Plik
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(Okno_gl).Assembly.Location), "CyvoNo.sdf"); }
        }

        public static Okno_gl Okno;

        public static Okno_gl Nowy()
        {
            // serwer zastępczy bez śladów poprzednich testów i bez wolnego miejsca w licencji
            foreach (string tabela in new[] { "TEMP_P where NR > 2", "POCKET", "TEMP_11", "POCKET_R", "RACHUNKI" })
            {
                Fb("delete from " + tabela);
            }
            if (glob.bazams != null) glob.bazams.Close();
            File.Delete(Plik);
            Okna.Start();
            Okno_gl okno = Okno = new Okno_gl();
            fun.mbdms("update USTAWIENIA set SERVER_NAME = '127.0.0.1', SERVER_MOBILE = '127.0.0.1', BASE_PATH = '" + BazaFb + "', CARD_NAME = 'lo'");
            UstawieniaPolaczen.Load();
            return okno;
        }

        public static Rachunki Zalogowany(string haslo = "1234")
        {
            Okno_gl okno = Nowy();
            Import.Start(okno);
            okno.Logowanie(haslo);
            Okna.Komunikaty.Clear();
            return new Rachunki();
        }

        // towary próbki jako (grupa, pozycja): grupy Dania, Napoje
        public static readonly int[] DanieDnia = { 0, 0 }, Pstrag = { 0, 1 }, Schabowy = { 0, 2 };
        public static readonly int[] Herbata = { 1, 0 }, Kawa = { 1, 1 };

        /// <summary>
        /// Nowy rachunek na stoliku podanym na klawiaturze, z podanymi towarami, zamknięty (Zamknij).
        /// </summary>
        public static void NowyRachunek(Rachunki rach, int stolik, params int[][] towary)
        {
            Konfiguracja.SetSaleStoly(false);
            Okna.Odpowiedz<Rabil>(r => Okna.Wpisz(r, stolik.ToString()));
            Okna.Odpowiedz<Zamowienie>(z =>
            {
                foreach (int[] towar in towary) Okna.Klik(z, "button2_Click");
                Okna.Klik(z, "button1_Click");
            });
            foreach (int[] towar in towary) Okna.Odpowiedz<Ekrany>(e => Okna.Dodaj(e, towar));
            Okna.Klik(rach, "buttonNowy_Click");
        }

        public static object Wartosc(string sql)
        {
            fun.q1ms(sql);
            object wartosc = glob.rekordyms1.Read() ? glob.rekordyms1[0] : null;
            glob.rekordyms1.Close();
            return wartosc;
        }

        public static object Fb(string sql)
        {
            using (FbConnection polaczenie = new FbConnection("User=SYSDBA;Password=masterkey;Database=" + BazaFb + ";DataSource=127.0.0.1;Charset=UTF8;Pooling=false"))
            {
                polaczenie.Open();
                FbCommand polecenie = polaczenie.CreateCommand();
                polecenie.CommandText = sql;
                return polecenie.ExecuteScalar();
            }
        }
    }
}
