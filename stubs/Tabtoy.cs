// Stand-in for tabtoy's binary table reader: a header, then little-endian values as the generated
// table code reads them.
using System.IO;
using System.Text;

namespace tabtoy
{
    public class DataReader
    {
        const string Header = "TABTOY";
        readonly BinaryReader reader;

        public DataReader(Stream stream)
        {
            reader = new BinaryReader(stream, Encoding.UTF8);
        }

        public bool ReadHeader()
        {
            try
            {
                return reader.ReadString() == Header;
            }
            catch (EndOfStreamException)
            {
                return false;
            }
        }

        public int ReadInt32() => reader.ReadInt32();
    }
}
