// Stand-in of SharpNeat's FastRandom: a small seeded xorshift generator; the same seed gives the same sequence.
namespace SharpNeat.Utility
{
    public class FastRandom
    {
        uint x, y, z, w;

        public FastRandom(int seed)
        {
            x = (uint)seed * 1431655781u + 1183186591u;
            y = 842502087u;
            z = 3579807591u;
            w = 273326509u;
        }

        uint NextUInt()
        {
            uint t = x ^ (x << 11);
            x = y; y = z; z = w;
            return w = w ^ (w >> 19) ^ t ^ (t >> 8);
        }

        public int Next(int upperBound)
        {
            return (int)((NextUInt() & 0x7FFFFFFF) * (1.0 / 2147483648.0) * upperBound);
        }

        public int Next(int lowerBound, int upperBound)
        {
            return lowerBound + Next(upperBound - lowerBound);
        }
    }
}
