using System;

namespace CyvoNo
{
    /// <summary>
    /// Dane bieżącej sesji: nazwa tego terminala i zalogowany kelner.
    /// </summary>
    public class Sesja
    {
        private static int id_uz;

        /// <summary>
        /// Nazwa terminala (nazwa komputera), pod którą serwer rozpoznaje jego rachunki.
        /// </summary>
        public static string GetKomp()
        {
            return System.Net.Dns.GetHostName();
        }

        /// <summary>
        /// Zwraca ID_UZ zalogowanego kelnera.
        /// </summary>
        public static int GetIdUz()
        {
            return id_uz;
        }

        public static void SetIdUz(int fIdUz)
        {
            id_uz = fIdUz;
        }
    }
}
