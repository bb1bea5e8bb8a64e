/*
 * Copies grid contents to and from a text map of hex bytes, 16 bytes per line. The constructor
 * used sets the direction: the path constructor reads every line up front for
 * LoadMapToEfuseGridView, while the stream constructor provides the output and encoding that
 * DumpEfuseGridViewToFile needs. Each instance therefore supports only its own direction. Both
 * directions use the grid's byte ordering, so a dumped file loads back into the same addresses.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace MPTool
{
    public class MapFile
    {
        private string[] lines;

        //fields
        private EfuseGridView et;

        //fields only used for writing the Efuse Gridview into a MAP file
        private string filename;
        private FileStream outFS;
        private UTF8Encoding encoding;

        // Writing file
        public MapFile(FileStream fs, EfuseGridView efuseTable)
        {
            outFS = fs;
            encoding = new UTF8Encoding();
            et = efuseTable;
        }

        // Reading file
        public MapFile(string _filename, EfuseGridView efuseTable)
        {
            filename = _filename;
            // File.ReadAllLines reads the whole file at this point, so I/O errors surface from the
            // constructor.
            lines = File.ReadAllLines(filename);
            et = efuseTable;
        }

        /// <summary>
        /// Load a map file and update the Efuse Gridview with data from the map file
        /// </summary>
        public void LoadMapToEfuseGridView()
        {
            // addr keeps counting across lines, so line breaks in the file carry no address
            // meaning; only the sequence of hex digits matters.
            int addr = 0;
            if (!Global.bOneByteAligned)
            {
                foreach (string line in lines)
                {
                    int discarded = 0;

                    Byte[] mapDataBytes = ByteString.StringToBytes(line, out discarded);

                    //Byte swap for each byte in O365 driver, GUI need to swap again.
                    for (int i = 0; i < mapDataBytes.Length; i += 2)
                    {
                        // Each pair in the file is stored swapped: "12 34" puts 34 at addr and 12
                        // at addr + 1, which the grid's column swap shows as 12 34 again. Each
                        // line is expected to hold an even number of bytes.
                        et.SetEfuseTableByte(addr, mapDataBytes[i + 1].ToString("X2"));
                        et.SetEfuseTableByte(addr + 1, mapDataBytes[i].ToString("X2"));
                        addr += 2;
                    }
                }
            }
            else
            {
                foreach (string line in lines)
                {
                    int discarded = 0;

                    Byte[] mapDataBytes = ByteString.StringToBytes(line, out discarded);

                    for (int i = 0; i < mapDataBytes.Length; i++)
                    {
                        et.SetEfuseTableByte(addr, mapDataBytes[i].ToString("X2"));
                        addr++;
                    }
                }
            }
        }

        /// <summary>
        /// Write the Efuse Gridview data to the file which user selected (includes empty cells)
        /// </summary>
        public void DumpEfuseGridViewToFile()
        {
            int count = et.ColumnCount * et.RowCount;
            string data = "";
            //write 2 bytes
            if (!Global.bOneByteAligned)
            {
                // Matches the load order by writing each word as address i + 1 then i. A line
                // break follows every eighth pair, when i + 2 is a multiple of 16, and a space
                // follows the others.
                for (int i = 0; i < count; i += 2)
                {
                    data = data + et.GetEfuseTableByte(i + 1) + et.GetEfuseTableByte(i);
                    //write 16 bytes per line, for ex. 'xx xx ... xx \n xx xx .. xx \n'
                    if ((i + 2) % 16 == 0 && i != 0)
                    {
                        data = data + "\r\n";
                    }
                    else
                    {
                        data = data + " ";
                    }
                }
            }
            else//write 1 byte
            {
                for (int i = 0; i < count; i++)
                {
                    data = data + et.GetEfuseTableByte(i);
                    //write 16 bytes per line, for ex. 'xx xx ... xx \n xx xx .. xx \n'
                    if ((i + 1) % 16 == 0 && i != 0)
                    {
                        data = data + "\r\n";
                    }
                    else
                    {
                        data = data + " ";
                    }
                }
            }

            // Encode the contents
            Byte[] buf = encoding.GetBytes(data);
            // UTF8Encoding.GetBytes emits no byte-order mark. The stream is neither flushed nor
            // closed here, so the caller keeps ownership of it.

            // Write the contents
            outFS.Write(buf, 0, buf.Length);
        }
    }
}
