// Stand-in for the Utilities library: srtm, terrain height from SRTM .hgt tiles on disk.
using System;
using System.Collections.Generic;
using System.IO;

namespace Utilities
{
    /// <summary>
    /// Terrain height above mean sea level from SRTM .hgt tiles (one-degree squares named like
    /// N52E013.hgt after their south-west corner; 1201x1201 or 3601x3601 big-endian int16 samples,
    /// rows north to south, -32768 for voids) in <see cref="datadirectory"/>. Heights are bilinearly
    /// interpolated between the four surrounding samples; loaded tiles stay cached.
    /// </summary>
    public static class srtm
    {
        private const short Void = -32768;
        private static readonly object _lock = new object();
        private static readonly Dictionary<string, TileData> _tiles = new Dictionary<string, TileData>();

        /// <summary>Folder holding the .hgt files: "srtm" under the running directory.</summary>
        public static string datadirectory { get; } = Settings.GetRunningDirectory() + "srtm";

        /// <summary>A terrain height answer. Compare with <see cref="Invalid"/> and <see cref="Ocean"/> by reference.</summary>
        public class altresponce
        {
            /// <summary>No tile covers the point, or all samples around it are voids (alt 0).</summary>
            public static readonly altresponce Invalid = new altresponce(0);

            /// <summary>All four samples around the point are 0, SRTM's value for sea (alt 0).</summary>
            public static readonly altresponce Ocean = new altresponce(0);

            public altresponce(double alt)
            {
                this.alt = alt;
            }

            /// <summary>Height above mean sea level in metres.</summary>
            public double alt { get; }
        }

        /// <summary>One loaded tile: Size x Size samples, row by row from the north-west corner.</summary>
        private sealed class TileData
        {
            public short[] Samples;
            public int Size;
        }

        /// <summary>
        /// Terrain height at lat/lng (degrees). <paramref name="zoom"/> is accepted for callers and
        /// does not change the answer: the tile's own resolution decides it.
        /// </summary>
        public static altresponce getAltitude(double lat, double lng, double zoom = 16)
        {
            if (double.IsNaN(lat) || double.IsNaN(lng) || lat < -90 || lat >= 90 || lng < -180 || lng >= 180)
                return altresponce.Invalid;

            int latFloor = (int)Math.Floor(lat);
            int lngFloor = (int)Math.Floor(lng);
            TileData tile = GetTile(latFloor, lngFloor);
            if (tile == null)
                return altresponce.Invalid;

            int n = tile.Size;
            double rowF = (latFloor + 1 - lat) * (n - 1);
            double colF = (lng - lngFloor) * (n - 1);
            int r0 = Math.Min((int)Math.Floor(rowF), n - 2);
            int c0 = Math.Min((int)Math.Floor(colF), n - 2);
            double fr = rowF - r0;
            double fc = colF - c0;

            short[] v =
            {
                tile.Samples[r0 * n + c0], tile.Samples[r0 * n + c0 + 1],
                tile.Samples[(r0 + 1) * n + c0], tile.Samples[(r0 + 1) * n + c0 + 1]
            };
            double[] w = { (1 - fr) * (1 - fc), (1 - fr) * fc, fr * (1 - fc), fr * fc };

            int valid = 0;
            int zeros = 0;
            double sum = 0;
            double weights = 0;
            double plain = 0;
            for (int i = 0; i < 4; i++)
            {
                if (v[i] == Void)
                    continue;
                valid++;
                if (v[i] == 0)
                    zeros++;
                sum += v[i] * w[i];
                weights += w[i];
                plain += v[i];
            }

            if (valid == 0)
                return altresponce.Invalid;
            if (zeros == 4)
                return altresponce.Ocean;
            // With voids among the four samples, the valid ones are weighted again among themselves.
            return new altresponce(weights > 1e-9 ? sum / weights : plain / valid);
        }

        private static TileData GetTile(int latFloor, int lngFloor)
        {
            string name = string.Format("{0}{1:00}{2}{3:000}.hgt", latFloor >= 0 ? 'N' : 'S', Math.Abs(latFloor),
                lngFloor >= 0 ? 'E' : 'W', Math.Abs(lngFloor));
            string path = Path.Combine(datadirectory, name);
            if (!File.Exists(path))
            {
                path = Path.Combine(datadirectory, name.ToLowerInvariant());
                if (!File.Exists(path))
                    return null;
            }

            lock (_lock)
            {
                if (_tiles.TryGetValue(path, out TileData cached))
                    return cached;

                byte[] raw = File.ReadAllBytes(path);
                int size = (int)Math.Round(Math.Sqrt(raw.Length / 2.0));
                if (size < 2 || size * size * 2 != raw.Length)
                    return null;

                var samples = new short[size * size];
                for (int i = 0; i < samples.Length; i++)
                    samples[i] = (short)((raw[2 * i] << 8) | raw[2 * i + 1]);

                var tile = new TileData { Samples = samples, Size = size };
                _tiles[path] = tile;
                return tile;
            }
        }
    }
}
