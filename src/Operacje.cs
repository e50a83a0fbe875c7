/*
 * Looks up the price level in HAPPY_HOURS for the current hour and weekday, using the shared
 * glob.bazams connection, and returns level 1 when no row matches.
 */
using System;
using OpenNETCF.Net.NetworkInformation;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlServerCe;
using Microsoft.WindowsCE.Forms;
using System.Media;

namespace CyvoNo
{
	internal class Operacje{
        public static int AktualnyPoziomCenDlaArtykulow()
        {
						
            int poziom = 1; 
						
            SqlCeCommand polecenie = glob.bazams.CreateCommand();
            polecenie.CommandText = "select POZIOM from HAPPY_HOURS where GODZ = @godz and DT = @dt";
            polecenie.Parameters.Add("@godz", DateTime.Now.Hour);
            // DayOfWeek cast to int counts Sunday as 0 and Saturday as 6, so DT values must use
            // that numbering.
            polecenie.Parameters.Add("@dt", (int)(DateTime.Today.DayOfWeek));
            SqlCeDataReader rekord = polecenie.ExecuteReader();
            if(rekord.Read()){
                poziom = rekord.GetInt32(0);            
            }
            rekord.Dispose();
            polecenie.Dispose();
            return poziom;			
		}
		#region KONSTRUKTOR
		public Operacje(){
            
		}
		#endregion
	}
}
