// ZASTĘPSTWO: System.Data.SqlServerCe (SQL Server Compact) nie istnieje na Linuksie.
// Te klasy mają tylko członków, których woła program, i przekazują pracę do SQLite
// (Mono.Data.Sqlite z Debiana). Wartości wracają tak, jak daje je SQL Server Compact:
// integer jako Int32, numeric(p,s) jako Decimal ze skalą s, tekst jako String, COUNT jako Int32,
// SUM po kolumnie numeric jako Decimal. Polecenia programu zostają bez zmian: zastępstwo
// dopasowuje je do SQLite (kolumny identity, SUM).
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public enum CommitMode { Deferred, Immediate }

    public class SqlCeEngine
    {
        private readonly string plik;

        public SqlCeEngine(string connectionString)
        {
            plik = SqlCeConnection.Plik(connectionString);
        }

        public void CreateDatabase()
        {
            SqliteConnection.CreateFile(plik);
        }
    }

    public class SqlCeConnection : IDisposable
    {
        internal readonly SqliteConnection sqlite;

        public SqlCeConnection(string connectionString)
        {
            sqlite = new SqliteConnection("Data Source=" + Plik(connectionString));
        }

        internal static string Plik(string connectionString)
        {
            return Regex.Match(connectionString, @"Data Source\s*=\s*([^;]+)", RegexOptions.IgnoreCase).Groups[1].Value.Trim();
        }

        public void Open() { sqlite.Open(); }
        public void Close() { sqlite.Close(); }
        public void Dispose() { sqlite.Dispose(); }
        public SqlCeCommand CreateCommand() { return new SqlCeCommand(this); }
        public SqlCeTransaction BeginTransaction() { return new SqlCeTransaction(sqlite.BeginTransaction()); }
    }

    public class SqlCeTransaction : IDisposable
    {
        private readonly SqliteTransaction sqlite;

        internal SqlCeTransaction(SqliteTransaction transakcja) { sqlite = transakcja; }

        public void Commit() { sqlite.Commit(); }
        public void Commit(CommitMode tryb) { sqlite.Commit(); }
        public void Dispose() { sqlite.Dispose(); }
    }

    public class SqlCeParameterCollection
    {
        internal readonly SqliteParameterCollection sqlite;

        internal SqlCeParameterCollection(SqliteParameterCollection parametry) { sqlite = parametry; }

        public void Add(string nazwa, object wartosc)
        {
            // SQLite nie zna typu decimal: liczba idzie jako double, niezależnie od kultury
            sqlite.AddWithValue(nazwa, wartosc is decimal ? (object)Convert.ToDouble(wartosc) : wartosc);
        }

        public void Clear() { sqlite.Clear(); }
    }

    public class SqlCeCommand : IDisposable
    {
        private readonly SqliteCommand sqlite;

        internal SqlCeCommand(SqlCeConnection polaczenie)
        {
            sqlite = polaczenie.sqlite.CreateCommand();
            Parameters = new SqlCeParameterCollection(sqlite.Parameters);
        }

        public string CommandText { get; set; }
        public SqlCeTransaction Transaction { get; set; }
        public SqlCeParameterCollection Parameters { get; private set; }

        public int ExecuteNonQuery()
        {
            sqlite.CommandText = Dopasuj(CommandText);
            return sqlite.ExecuteNonQuery();
        }

        public SqlCeDataReader ExecuteReader()
        {
            // SUM(kolumna) as NAZWA ma skalę kolumny numeric(p,s), np. 22,00
            Dictionary<string, int> skale = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            foreach (Match suma in Regex.Matches(CommandText, @"\bsum\((?:\w+\.)?(\w+)\)\s+as\s+(\w+)", RegexOptions.IgnoreCase))
            {
                SqliteCommand schemat = sqlite.Connection.CreateCommand();
                schemat.CommandText = "select group_concat(sql, ' ') from sqlite_master";
                Match typ = Regex.Match((string)schemat.ExecuteScalar(), @"\b" + suma.Groups[1].Value + @" numeric\(\d+,(\d+)\)", RegexOptions.IgnoreCase);
                if (typ.Success)
                {
                    skale[suma.Groups[2].Value] = int.Parse(typ.Groups[1].Value, CultureInfo.InvariantCulture);
                }
            }
            sqlite.CommandText = Dopasuj(CommandText);
            return new SqlCeDataReader(sqlite.ExecuteReader(), skale);
        }

        // Polecenie się nie zmienia; otwarty czytnik sam zwalnia swoje zapytanie
        public void Dispose() { }

        /// <summary>
        /// Składnia SQL Server Compact, której SQLite nie zna: kolumna "integer identity" staje się
        /// kluczem z autonumeracją, a SUM zawsze daje liczbę z ułamkiem (Decimal), jak w SQL CE.
        /// </summary>
        internal static string Dopasuj(string sql)
        {
            Match identity = Regex.Match(sql, @"(\w+) integer identity", RegexOptions.IgnoreCase);
            if (identity.Success)
            {
                string kolumna = identity.Groups[1].Value;
                sql = sql.Replace(identity.Value, kolumna + " integer primary key autoincrement");
                sql = Regex.Replace(sql, @",\s*PRIMARY KEY \(" + kolumna + @"\)", "", RegexOptions.IgnoreCase);
            }
            return Regex.Replace(sql, @"\bsum\(([^()]*)\)", "(sum($1) + 0.0)", RegexOptions.IgnoreCase);
        }
    }

    public class SqlCeDataReader : IDisposable
    {
        private readonly SqliteDataReader sqlite;
        private readonly Dictionary<string, int> skale;

        internal SqlCeDataReader(SqliteDataReader czytnik, Dictionary<string, int> skale)
        {
            sqlite = czytnik;
            this.skale = skale;
        }

        public bool Read() { return sqlite.Read(); }
        public bool IsDBNull(int i) { return sqlite.IsDBNull(i); }
        public int GetInt32(int i) { return Convert.ToInt32(this[i]); }
        public long GetInt64(int i) { return Convert.ToInt64(this[i]); }
        public decimal GetDecimal(int i) { return Convert.ToDecimal(this[i]); }
        public double GetDouble(int i) { return Convert.ToDouble(this[i]); }
        public string GetString(int i) { return (string)this[i]; }
        public object this[string nazwa] { get { return this[sqlite.GetOrdinal(nazwa)]; } }
        public void Close() { sqlite.Close(); }
        public void Dispose() { sqlite.Dispose(); }

        /// <summary>
        /// Wartość w typie, jaki dałby SQL Server Compact dla zadeklarowanego typu kolumny.
        /// </summary>
        public object this[int i]
        {
            get
            {
                object wartosc = sqlite.GetValue(i);
                if (wartosc == null || wartosc is DBNull)
                {
                    return DBNull.Value;
                }
                string typ = sqlite.GetDataTypeName(i).ToLowerInvariant();
                Match numeric = Regex.Match(typ, @"^numeric\(\d+,(\d+)\)");
                int skala;
                if (numeric.Success)
                {
                    skala = int.Parse(numeric.Groups[1].Value, CultureInfo.InvariantCulture);
                }
                else if (!skale.TryGetValue(sqlite.GetName(i), out skala))
                {
                    skala = -1;
                }
                if (skala >= 0)
                {
                    // 10 w kolumnie numeric(10,3) czyta się jako 10,000
                    return Math.Round(Convert.ToDecimal(wartosc), skala) + new decimal(0, 0, 0, false, (byte)skala);
                }
                if (typ.Contains("int") || (typ == "" && wartosc is long))
                {
                    return Convert.ToInt32(wartosc);
                }
                if (wartosc is double)
                {
                    return Convert.ToDecimal(wartosc);
                }
                return wartosc;
            }
        }
    }
}
