using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace FendaNor.Model
{
    public class Xfile
    {
        /// <summary>
        /// xsiz is the count of valid bytes in xbuf and xptr is the next byte to hand out; the
        /// buffer is empty whenever xptr &gt;= xsiz.
        /// </summary>
        int xsiz, xptr;
        private FileStream _filestream;
        private byte[] xbuf = new byte[4096];
        private bool _fusionEncodingPresent;
        /// <summary>
        /// Each pair holds a hex-string key (the encoded bytes) and a hex-string value (the UTF-16
        /// code unit written high byte first); duplicate keys are kept.
        /// </summary>
        private List<KeyValuePair<string, string>> FusionEnc_EF = new List<KeyValuePair<string, string>>();
        private List<KeyValuePair<string, string>> FusionEnc_BF = new List<KeyValuePair<string, string>>();




        // constructor
        public Xfile(string fn = null)
        {
            // Both tables load on every construction, so a missing or malformed embedded resource
            // makes the constructor throw even when no file is given.
            FusionEnc_EF = fillFusionEnc(@"EF System.xrf");
            FusionEnc_BF = fillFusionEnc(@"GTR2 System.xrf");

            if (fn != null)
            {
                open(fn);
            }
        }

        public string FileName
        {
            // Valid only while a file is open; after close the stream is null.
            get { return _filestream.Name; }
        }

        //destructor
        ~Xfile()
        {
            close();
        }

        public void open(string fn)
        {
            // Releases any earlier stream so one instance can be reused for several files.
            close();
            _filestream = new FileStream(fn, FileMode.Open, FileAccess.Read, FileShare.Read);
            xsiz = 0;
            // Setting xptr past xsiz marks the buffer empty, so the first ReadByte triggers a read
            // from the new stream.
            xptr = 4096;
        }

        public void close()
        {
            if (_filestream != null)
            {
                _filestream.Close();
                _filestream = null;
            }
        }

        public byte ReadByte()
        {
            fillxbuffer();
            // fillxbuffer leaves xsiz at 0 at end of file, so this is how end of stream is
            // signalled.
            if (xptr >= xsiz)
                throw new EndOfStreamException();
            byte res = xbuf[xptr];
            ++xptr;
            return res;
        }

        public string ReadLine()
        {
            //This functions is createdd to read each line, decrpyt it and return it 
            byte ix;
            var barray = new List<byte>();
            var decryptstring = "";
            // This first read is outside the try, so an end of stream before any byte propagates
            // EndOfStreamException, while one in mid-line returns an empty string.
            ix = ReadByte();


            while (ix != 13)
            {//return value 13 shows the end of each line or end of line
                // Control bytes below 32, such as a line feed after the carriage return, are
                // dropped and never reach decoding.
                if (ix >= 32)
                {
                    barray.Add(ix);
                }
                try
                {
                    ix = ReadByte(); //Read the byte 
                }
                catch (EndOfStreamException)
                {

                    // A final line without a terminating byte 13 is discarded rather than returned
                    // partly decoded.
                    return "";
                }


            }

            if (barray.Count() > 0) //Check if the byte array length is not equal to 0
            {
                int j = 0;
                // k moves forward by 4, 2 or 1 depending on which match wins, so each byte is
                // consumed by exactly one branch.
                for (int k = 0; k < barray.Count; ) //Read each decrypt byte 
                {
                    bool isByteConvered = false;
                    j = barray.Count - k;
                    if (j > 0)
                    {
                        byte[] orignalone = new byte[0];
                        byte[] orignaltwo = new byte[0];
                        if (j > 1)
                        {
                            orignalone = new byte[] { barray[k], barray[k + 1] };
                        }
                        if (j > 3)
                        {
                            orignaltwo = new byte[] { barray[k + 2], barray[k + 3] };
                        }

                        var Lookup = new List<KeyValuePair<string, string>>();


                        // The longest match is tried first: four bytes, then two, then one. A
                        // two-byte key therefore only wins if no four-byte key starts at the same
                        // position.
                        if (j > 3 & !isByteConvered)
                        {
                            var fourBytes = orignalone.Concat(orignaltwo);
                            string fourBytesHex = ByteArrayToHex(fourBytes.ToArray());
                            Lookup = FusionEnc_BF.Where(x => x.Key == fourBytesHex).ToList();
                            if (Lookup.Count() > 0) // if the value is found in lookups 
                            {
                                byte[] tempbyte = HexToByteArray(Lookup[0].Value);//Key value pair
                                // The table value is stored high byte first, and Encoding.Unicode
                                // is little-endian, so the bytes are swapped. For example, value
                                // "00E9" becomes bytes {0xE9, 0x00}, which decodes to U+00E9.
                                decryptstring = decryptstring + Encoding.Unicode.GetString(new[] { tempbyte[1], tempbyte[0] });
                                k = k + 4; // skip 
                                isByteConvered = true;
                            }
                        }
                        if (j > 1 & !isByteConvered)
                        {
                            string twoBytesHex = ByteArrayToHex(orignalone.ToArray());

                            Lookup = FusionEnc_BF.Where(x => x.Key == twoBytesHex).ToList();
                            if (Lookup.Count() > 0)
                            {
                                byte[] tempbyte = HexToByteArray(Lookup[0].Value);
                                decryptstring = decryptstring + Encoding.Unicode.GetString(new[] { tempbyte[1], tempbyte[0] });
                                k = k + 2;
                                isByteConvered = true;
                            }
                        }
                        if (!isByteConvered)
                        {
                            string oneByteHex = ByteArrayToHex(new[] { barray[k] });
                            // Only here are matches ordered by value, so when a single byte has
                            // several entries the lowest value hex string wins.
                            Lookup = FusionEnc_BF.Where(x => x.Key == oneByteHex).OrderBy(o => o.Value).ToList();
                            if (Lookup.Count() > 0)
                            {
                                byte[] tempbyte = HexToByteArray(Lookup[0].Value);
                                decryptstring = decryptstring + Encoding.Unicode.GetString(new[] { tempbyte[1], tempbyte[0] });
                                k++;
                                isByteConvered = true;
                            }
                            else if (barray[k] == 169)
                            {
                                // With no table entry, byte 169 is emitted as the UTF-16 code unit
                                // of the same number.
                                decryptstring = decryptstring + Encoding.Unicode.GetString(new[] { barray[k], Convert.ToByte(0) });
                                k++;
                                isByteConvered = true;
                            }
                            else
                            {
                                // Any other unmatched byte becomes this fixed code unit, so
                                // unknown input never stops decoding.
                                decryptstring = decryptstring + Encoding.Unicode.GetString(new[] { Convert.ToByte(253), Convert.ToByte(255) });
                                k++;
                                isByteConvered = true;
                            }
                        }




                    }
                }
            }
            return decryptstring;
        }

        private void fillxbuffer()
        {
            if (xptr >= xsiz)
            {
                xptr = 0;
                // At end of file Read returns 0, leaving xsiz and xptr both 0 so the next ReadByte
                // throws.
                xsiz = _filestream.Read(xbuf, 0, 4096);
                if (xsiz > 0)
                {
                    for (int i = 0; i < xsiz; ++i)
                        xbuf[i] ^= 8;
                }
            }
        }

        //Fill the fusion encoding ewith the EF header or the GTR2 file 
        private List<KeyValuePair<string, string>> fillFusionEnc(string fusionEncFile)
        {
            List<KeyValuePair<string, string>> FusionEnc = new List<KeyValuePair<string, string>>();
            List<string> fusionEncList = new List<string>();
            // The resource name is the file name prefixed with the namespace, so the table files
            // must be embedded under exactly these names.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(@"FendaNor." + fusionEncFile))
            using (StreamReader reader = new StreamReader(stream))
            {
                while (!reader.EndOfStream)
                {
                    fusionEncList.Add(reader.ReadLine());
                }
            }

            if (fusionEncList.Count > 0)
            {
                for (int i = 0; i < fusionEncList.Count; i++)
                {
                    string[] tempFusionEnc = fusionEncList[i].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // In each line the second space-separated token becomes the key and the first
                    // the value; a line with fewer than two tokens throws
                    // IndexOutOfRangeException.
                    FusionEnc.Add(new KeyValuePair<string, string>(tempFusionEnc[1], tempFusionEnc[0]));
                    //Get deccyp values for both one and two characters which are encrypted

                }
            }
            return FusionEnc;

        }

        private string GetEncodedChar(string charHexValue) //Get the original cahracter and return it 
        {
            byte[] charBytes = HexToByteArray(charHexValue); //convert hex string to byte array
            // Two bytes that are both ASCII are decoded directly as two UTF-8 characters;
            // otherwise the key must be in the table, or indexing the empty result throws.
            if (charBytes[0] <= 127 && charBytes[1] <= 127) 
            {
                return Encoding.UTF8.GetString(charBytes); //return text if its in utf8 format 
            }
            else
            {
                var lookupBF = FusionEnc_BF.Where(x => x.Key == charHexValue).ToList();
                return Encoding.Unicode.GetString(HexToByteArray(lookupBF[0].Value));
            }
        }


        private static string ByteArrayToHex(byte[] barray)
        {
            char[] c = new char[barray.Length * 2];

            byte b;

            for (int i = 0; i < barray.Length; ++i)
            {
                b = ((byte)(barray[i] >> 4));
                // Digits 10 to 15 map to 'A' to 'F' (10 + 0x37 = 'A'), so keys come out uppercase.
                // For example, 0xAF becomes "AF", and table keys must also be uppercase to match
                // the ordinal comparison.
                c[i * 2] = (char)(b > 9 ? b + 0x37 : b + 0x30);

                b = ((byte)(barray[i] & 0xF));
                c[i * 2 + 1] = (char)(b > 9 ? b + 0x37 : b + 0x30);
            }

            return new string(c);
        }

        private static byte[] HexToByteArray(string hexString)
        {
            try
            {
                int numChars = hexString.Length; //get lenth of hexstring
                // Integer division drops a trailing character, so "ABC" yields a single byte 0xAB.
                int bytesToConvert = numChars / 2;

                byte[] bytes = new byte[bytesToConvert];
                for (int i = 0; i < bytesToConvert; i++)
                {
                    var hexSubstring = hexString.Substring(i * 2, 2);
                    // A non-hex pair throws FormatException, which the catch below rethrows
                    // unchanged.
                    bytes[i] = Convert.ToByte(hexSubstring, 16); //convert it from one base number to another
                }

                return bytes;
            }
            catch
            {
                throw;
            }
        }

    }
}
