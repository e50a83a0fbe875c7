using System;
using OpenNETCF.Net.NetworkInformation;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlServerCe;
using Microsoft.WindowsCE.Forms;
using System.Media;

namespace CyvoNo
{
    ///<summary> Operacje</summary>
	internal class Operacje{
		///<summary> AktualnyPoziomCenDlaArtykulow</summary>
        public static int AktualnyPoziomCenDlaArtykulow()
        {
						
            // Price level used when no HAPPY_HOURS row matches the current hour and weekday.
            int tempPoz = 1; 
						
            SqlCeCommand wynikh = glob.bazams.CreateCommand();
            wynikh.CommandText = "select POZIOM from HAPPY_HOURS where GODZ = @godz and DT = @dt";
            wynikh.Parameters.Add("@godz", DateTime.Now.Hour);
            // DayOfWeek cast to int, so Sunday is 0 and Saturday is 6; DT values in the table must
            // use that numbering.
            wynikh.Parameters.Add("@dt", (int)(DateTime.Today.DayOfWeek));
            SqlCeDataReader recordh = wynikh.ExecuteReader();
            // Only the first matching row is read; if several rows share an hour and weekday,
            // which one wins depends on row order.
            if(recordh.Read()){
                tempPoz = recordh.GetInt32(0);            
            }
            recordh.Dispose();
            wynikh.Dispose();
            return tempPoz;			
		}
		#region KONSTRUKTOR
        ///<summary> Operacje </summary>
		public Operacje(){
            
		}
		#endregion
	}
}
