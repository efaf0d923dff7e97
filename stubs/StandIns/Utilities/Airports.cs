// Stand-in for the Utilities library: Airports, the airport list read from an OurAirports airports.csv.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Utilities
{
    /// <summary>
    /// Airports read from OurAirports' airports.csv (a header row naming the columns, among them
    /// ident, name, latitude_deg, longitude_deg and elevation_ft; fields may be double-quoted).
    /// Each airport is kept in memory as a point: elevation in metres as Alt, "ident name" as Tag.
    /// </summary>
    public static class Airports
    {
        private static readonly object _lock = new object();
        private static readonly List<PointLatLngAlt> _airports = new List<PointLatLngAlt>();
        private static readonly HashSet<string> _idents = new HashSet<string>();

        /// <summary>When true, later reads skip airports whose ident is already in the list.</summary>
        public static bool checkdups { get; set; }

        /// <summary>
        /// Adds the airports in the file at <paramref name="path"/> to the list. A missing file adds
        /// nothing; rows without a parsable position are skipped.
        /// </summary>
        public static void ReadOurairports(string path)
        {
            if (!File.Exists(path))
                return;

            using (var reader = new StreamReader(path, Encoding.UTF8))
            {
                string line = reader.ReadLine();
                if (line == null)
                    return;
                List<string> header = SplitCsv(line);
                int iIdent = header.IndexOf("ident");
                int iName = header.IndexOf("name");
                int iLat = header.IndexOf("latitude_deg");
                int iLng = header.IndexOf("longitude_deg");
                int iElev = header.IndexOf("elevation_ft");
                if (iLat < 0 || iLng < 0)
                    return;

                while ((line = reader.ReadLine()) != null)
                {
                    List<string> f = SplitCsv(line);
                    if (f.Count <= Math.Max(iLat, iLng)
                        || !double.TryParse(f[iLat], NumberStyles.Float, CultureInfo.InvariantCulture, out double lat)
                        || !double.TryParse(f[iLng], NumberStyles.Float, CultureInfo.InvariantCulture, out double lng))
                        continue;

                    string ident = iIdent >= 0 && iIdent < f.Count ? f[iIdent] : "";
                    string name = iName >= 0 && iName < f.Count ? f[iName] : "";
                    double elevFt = 0;
                    if (iElev >= 0 && iElev < f.Count)
                        double.TryParse(f[iElev], NumberStyles.Float, CultureInfo.InvariantCulture, out elevFt);

                    lock (_lock)
                    {
                        if (checkdups && ident.Length > 0 && _idents.Contains(ident))
                            continue;
                        _idents.Add(ident);
                        _airports.Add(new PointLatLngAlt(lat, lng, elevFt * 0.3048) { Tag = (ident + " " + name).Trim() });
                    }
                }
            }
        }

        /// <summary>Splits one CSV line; quoted fields may hold commas and doubled quotes.</summary>
        private static List<string> SplitCsv(string line)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (c == '"')
                        quoted = false;
                    else
                        field.Append(c);
                }
                else if (c == '"')
                    quoted = true;
                else if (c == ',')
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                    field.Append(c);
            }
            fields.Add(field.ToString());
            return fields;
        }
    }
}
