/*
 * Writes a plain-text trace log through one shared static listener. Open must run first: it
 * creates the file once, replacing any old file, and writes a header describing the product, OS
 * and machine. AddFunction, AddMessage and AddMessages append entries only while the listener
 * exists and flush after each entry. Close releases the listener so a later Open can start a new
 * file. Every write swallows its exceptions, so logging failures never reach callers.
 */
using Cysaria.Tasman.Api.Controllers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;
using static Cysaria.Tasman.Api.Logic.Debugger;

namespace Cysaria.Tasman.Api.Logic
{
    public static class Debugger
    {
        public struct DebuggerFunctionParameter
        {
            public string Name { get; set; }
            public string Value { get; set; }
            public string ValueHexBase64 { get; set; }

            /// <summary>
            /// Converts each character's code to uppercase hex without padding, then Base64-encodes
            /// those ASCII hex digits. For example, "A" followed by a newline becomes "41A",
            /// because codes below 16 give one digit. A null value throws here.
            /// </summary>
            public DebuggerFunctionParameter(string sName, string sValue)
            {
                Name = sName;
                Value = sValue;
                var chArray = Value.ToCharArray();
                var stHex = "";
                foreach (var ch in chArray)
                {
                    var iValue = Convert.ToInt32(ch);
                    stHex += $"{iValue:X}";
                }
                var bytes = Encoding.ASCII.GetBytes(stHex);
                ValueHexBase64 = Convert.ToBase64String(bytes);
            }
        }

        /// <summary>
        /// Shared by all methods. It is null whenever no log is open, and that null check is what
        /// turns the Add methods into no-ops.
        /// </summary>
        static TextWriterTraceListener traceFile;

        public static void Open(string sFileName, string sProductName, string sProductVersion)
        {
            try
            {
                // Repeated Open calls leave the current file and its header untouched.
                if (traceFile == null)
                {
                    FileInfo fi = new FileInfo(sFileName);
                    if (File.Exists(sFileName))
                        File.Delete(sFileName);

                    traceFile = new TextWriterTraceListener(File.CreateText(sFileName));
                    traceFile.WriteLine($"{fi.Name} Created {DateTime.Now.ToLocalTime()} by {sProductName} Version: {sProductVersion}");
                    traceFile.WriteLine($"OS: {Environment.OSVersion.Platform.ToString()} Version: {Environment.OSVersion.VersionString}:");
                    var strHostName = Dns.GetHostName();
                    IPHostEntry ipEntry = Dns.GetHostEntry(strHostName);
                    string ip = "";
                    // Keeps the last IPv4 address in the host's list and leaves the text empty
                    // when there is none.
                    foreach (IPAddress addr in ipEntry.AddressList)
                    {
                        if (addr.AddressFamily == AddressFamily.InterNetwork)
                        {
                            ip = addr.ToString();
                        }
                    }
                    traceFile.WriteLine($"Maschine: {Environment.MachineName}: Processors: {Environment.ProcessorCount.ToString()} Hostname:{strHostName} IPAdress:{ip}");
                    traceFile.Write(Environment.NewLine);
                    traceFile.Flush();
                }
            }
            catch { }
        }

        public static void AddFunction(DateTime dtStartTime, DateTime dtCallingTime, string sFunctionName, List<DebuggerFunctionParameter> saParameter, string sReturnText)
        {
            if (traceFile != null)
            {
                try
                {
                    traceFile.IndentLevel = 0;
                    traceFile.WriteLine($"{dtStartTime.ToLocalTime()}: Call Function: {sFunctionName}");
                    // Parameter lines carry the start time and the return line carries the calling
                    // time. A null list throws inside the try and silently drops the rest of the
                    // entry.
                    if (saParameter.Count > 0)
                    {
                        for (int i = 0; i < saParameter.Count; i++)
                        {
                            traceFile.WriteLine($"{dtStartTime.ToLocalTime()}: Parameter {saParameter[i].Name}: {saParameter[i].Value}");
                        }
                        // The hex/Base64 forms follow in a second pass, one line per parameter, in
                        // the same order as the plain values.
                        for (int i = 0; i < saParameter.Count; i++)
                        {
                            traceFile.WriteLine(saParameter[i].ValueHexBase64 ?? "");
                        }
                    }
                    if (!string.IsNullOrEmpty(sReturnText))
                    {
                        traceFile.WriteLine($"{dtCallingTime.ToLocalTime()}: Function returns: {sReturnText}");
                    }
                    traceFile.Write(Environment.NewLine);
                    // Flushing after every entry keeps the file current even if Close is never
                    // called.
                    traceFile.Flush();
                }
                catch { }
            }
        }

        public static void AddMessage(string sMsg)
        {
            if (traceFile != null)
            {
                try
                {
                    traceFile.WriteLine(sMsg);
                    traceFile.Flush();
                }
                catch { }
            }
        }

        public static void AddMessages(string[] saMsgs)
        {
            if (traceFile != null)
            {
                try
                {
                    for (int i = 0; i < saMsgs.Length; i++)
                    {
                        traceFile.WriteLine(saMsgs[i]);
                    }
                    traceFile.Flush();
                }
                catch { }
            }
        }

        public static void Close()
        {
            if (traceFile != null)
            {
                try
                {
                    traceFile.Close();
                    // Resetting to null lets Open create a fresh file. If Close throws, the field
                    // keeps the old listener.
                    traceFile = null;
                }
                catch { }
            }
        }
    }
}
