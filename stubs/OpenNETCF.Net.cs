// ZASTĘPSTWO: biblioteka OpenNETCF.Net (karty sieciowe urządzenia z Windows CE).
// Karty to prawdziwe interfejsy sieciowe tego komputera z ich prawdziwymi adresami;
// włączenie i wyłączenie karty tylko zapamiętuje jej stan.
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace OpenNETCF.Net
{
    public class AdapterCollection : List<Adapter> { }

    public class Adapter
    {
        private readonly NetworkInterface karta;

        internal Adapter(NetworkInterface karta) { this.karta = karta; }

        public string Name { get { return karta.Name; } }

        public bool PoweredOn { get; private set; }

        /// <summary>
        /// Pierwszy adres IPv4 karty albo "0.0.0.0", gdy karta go nie ma.
        /// </summary>
        public string CurrentIpAddress
        {
            get
            {
                var adres = karta.GetIPProperties().UnicastAddresses
                    .FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
                return adres == null ? "0.0.0.0" : adres.Address.ToString();
            }
        }

        public void PowerOn() { PoweredOn = true; }
        public void PowerOff() { PoweredOn = false; }
    }

    public static class Networking
    {
        public static AdapterCollection GetAdapters()
        {
            var lista = new AdapterCollection();
            lista.AddRange(NetworkInterface.GetAllNetworkInterfaces().Select(k => new Adapter(k)));
            return lista;
        }
    }
}

// Przestrzenie nazw, których program tylko używa (using): puste zastępstwa
namespace OpenNETCF.Net.NetworkInformation { }
namespace Microsoft.WindowsCE.Forms { }
