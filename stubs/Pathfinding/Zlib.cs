// Replacement for Pathfinding.Ionic.Zlib: src/ only imports the namespace; zlib itself is System.IO.Compression's.
namespace Pathfinding.Ionic.Zlib
{
    public static class ZlibCompression
    {
        public static System.IO.Stream Compress(System.IO.Stream output)
        {
            return new System.IO.Compression.ZLibStream(output, System.IO.Compression.CompressionMode.Compress);
        }
    }
}
