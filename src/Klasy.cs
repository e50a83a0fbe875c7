/*
 * Holds one position's unit gross price, discount percentage, quantity and VAT rate in static
 * fields and derives the gross, VAT, net and unit net values from them. Callers set the inputs,
 * call Oblicz_Brutto and then read the results; values persist from the previous calculation until
 * they are set again.
 */
using System;

namespace CyvoNo {
    public class Klasy {
        // Wartości
        private static decimal Wart_JN = 0;
        private static decimal Wart_JB = 0;
        // Upusty
        private static decimal Upust = 0;
        /// <summary>
        /// Upust is a percentage, and Upust_KW is the per-unit amount that Oblicz_Brutto derives
        /// from it.
        /// </summary>
        private static decimal Upust_KW = 0;
        // Ilość
        private static double Ilosc = 0;
        // VAT
        private static decimal Vat_P = 0;
        // Netto
        private static decimal Wart_NU = 0;
        // VAT
        private static decimal Wart_VU = 0;
        // Brutto
        private static decimal Wart_BU = 0;

        // Średnia brutto
        private static decimal Wart_JBU = 0;

        public static decimal GetUpust_KW() {
            return Upust_KW;
        }

        public static decimal GetUpust() {
            return Upust;
        }

        public static decimal GetWart_NU() {
            return Wart_NU;
        }

        public static decimal GetWart_VU() {
            return Wart_VU;
        }

        public static decimal GetWart_BU() {
            return Wart_BU;
        }

        public static decimal GetWart_JN() {
            return Wart_JN;
        }

        public static decimal GetWart_JBU() {
            return Wart_JBU;
        }

        public static void SetWart_JN(decimal jn) {
            Wart_JN = jn;
        }

        public static void SetWart_JB(decimal jb) {
            Wart_JB = jb;
        }

        public static void SetUpust(decimal u) {
            Upust = u;
        }

        public static void SetUpust_KW(decimal ukw) {
            Upust_KW = ukw;
        }

        public static void SetIlosc(double il) {
            Ilosc = il;
        }

        public static void SetVat_P(decimal vatp) {
            Vat_P = vatp;
        }

        /// <summary>
        /// Przliczenie wartości jednostkowej BRUTTO na wartość jednostkową NETTO i wartości netto i brutto
        /// </summary>
        public static void Oblicz_Brutto() {
            // Example: Wart_JB 10, Upust 10, Ilosc 2, Vat_P 23 give Upust_KW 1, Wart_JBU 9,
            // Wart_BU 18, Wart_VU 18·23/123 ≈ 3.37 and Wart_NU ≈ 14.63; the gross total is
            // multiplied in double, then converted to decimal.
            Upust_KW = Wart_JB * Upust / 100;
            Wart_JBU = Wart_JB - Upust_KW;

            Wart_BU = Convert.ToDecimal((double)Wart_JBU * Ilosc);
            Wart_VU = Wart_BU * Vat_P * 100 / (100 + Vat_P) / 100;
            Wart_NU = Wart_BU - Wart_VU;

            // The unit net value comes from the undiscounted Wart_JB, e.g. 10·100/123 ≈ 8.13.
            Wart_JN = Wart_JB * 100 / (100 + Vat_P);
        }
    }
}
