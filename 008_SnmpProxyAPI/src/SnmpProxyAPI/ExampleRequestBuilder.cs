/*
 * Serves a fixed reply: the constructor reads an XML file once into bigFile, and every
 * HandleRequest call returns that same text, whatever the queue element holds.
 */
using System;
using System.Text;
using System.IO;

namespace SnmpProxy {
    class ExampleRequestBuilder : RequestHandler {
        private StringBuilder bigFile;

        public ExampleRequestBuilder() {
            bigFile = ReadBigFile();
        }

        public String HandleRequest(QueueElement element) {
            Console.WriteLine("In RequestBuilder...");
            return bigFile.ToString();
        }

        public StringBuilder ReadBigFile() {
            StringBuilder requestString = new StringBuilder();
            // The path is relative to the current directory, two levels up into XMLs, so the
            // result depends on where the process starts.
            StreamReader reader = new StreamReader(Environment.CurrentDirectory + "/../../XMLs/IcmpRequest.xml");

            String line;
            while((line = reader.ReadLine()) != null) {
                requestString.Append(line);
                requestString.Append("\r\n");
            }

            // A marker line is appended after the last file line.
            requestString.Append("-------- END OF FILE------\r\n");
            reader.Close();
            return requestString;
        }
    }
}
