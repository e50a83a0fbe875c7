using System;
using System.Threading;

namespace CyvoNo
{
    /// <summary>
    /// Włączanie i wyłączanie karty WiFi wybranej w ustawieniach (UstawieniaPolaczen.GetKartaWiFi).
    /// </summary>
    public class Polaczenia
    {
        /// <summary>
        /// Włącza kartę WiFi i czeka najwyżej podaną liczbę sekund, aż dostanie adres.
        /// </summary>
        /// <param name="sekundy">Najdłuższy czas oczekiwania</param>
        /// <param name="cicho">true - bez komunikatów (praca w tle)</param>
        public static void WlaczWiFi(int sekundy, bool cicho)
        {
            // karta wybierana na boku, bo drugi wątek może właśnie sprawdzać glob.ada
            OpenNETCF.Net.Adapter wybrana = null;
            glob.ac = OpenNETCF.Net.Networking.GetAdapters();
            foreach (OpenNETCF.Net.Adapter karta in glob.ac)
            {
                if (karta.Name == UstawieniaPolaczen.GetKartaWiFi())
                {
                    wybrana = karta;
                }
            }
            glob.ada = wybrana;
            if (glob.ada == null)
            {
                if (!cicho) Mess.DoWarning("Nie znaleziono karty WiFi ! Wybierz ją w ustawieniach terminala !");
                return;
            }
            glob.ada.PowerOn();
            DateTime koniec = DateTime.Now.AddSeconds(sekundy);
            while (!CzyPolaczony() && DateTime.Now < koniec)
            {
                Thread.Sleep(500);
            }
            if (!CzyPolaczony() && !cicho)
            {
                Mess.DoWarning("Brak połączenia z siecią WiFi !");
            }
        }

        /// <summary>
        /// Zwraca true, gdy karta WiFi jest włączona i ma adres.
        /// </summary>
        public static bool CzyPolaczony()
        {
            return glob.ada != null && glob.ada.PoweredOn && glob.ada.CurrentIpAddress != "0.0.0.0";
        }

        public static void wifi_off()
        {
            if (glob.ada != null)
            {
                glob.ada.PowerOff();
            }
        }

        /// <summary>
        /// Włącza WiFi w tle, żeby połączenie było gotowe, zanim kelner skończy zamówienie.
        /// </summary>
        public static void drugi_watek()
        {
            Thread watek = new Thread(delegate() { WlaczWiFi(15, true); });
            watek.IsBackground = true;
            watek.Start();
        }
    }
}
