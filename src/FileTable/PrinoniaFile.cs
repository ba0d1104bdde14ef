using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Microsoft.VisualBasic;

namespace Cysaria.Tasman.Api.FileTable
{
    [Serializable()]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.GuidAttribute("79637DDE-CC4B-4bfa-BF1A-B896A67CDC77")]
    public class PrinoniaFile : IDisposable
    {
       private bool isDisposed = false;

       private bool isInit = false;

       private int userDefinedCodePage;

       private PrinoniaTextMode textMode = PrinoniaTextMode.Text;

       private FileStream fileStream = null;

       private MemoryStream memoryStream = null;
       
       private readonly List<FileEintrag> fileTable = new List<FileEintrag>();

       private readonly List<FehlerEintrag> fehlerListe = new List<FehlerEintrag>();
    
       private PrinoniaEncoding encoding = PrinoniaEncoding.DefaultEncoding;

       /// <summary>
       /// One row of the numbered file table. FileNr is given by the fill methods and is not unique
       /// across several fills.
       /// </summary>
       private struct FileEintrag
       {
          public readonly int FileNr;
          public readonly string FilePath;
          /// <summary>
          /// 0 marks a folder and 1 marks a file, as set by the fill methods.
          /// </summary>
          public readonly int FileIsAFile;
          public readonly string FileName;
          public readonly Int64 FileSize;
          public readonly System.DateTime FileLastAccess;

          public FileEintrag(int fileNr, string filePath, int fileIsAFile, string fileName, Int64 fileSize, System.DateTime fileLastAccess)
          {
             FileNr = fileNr;
             // The path is stored with backslashes and uppercased with the invariant culture, so
             // lookups by path compare uppercase text. The name keeps its case.
             FilePath = filePath.Replace('/', '\\').ToUpper(System.Globalization.CultureInfo.InvariantCulture);
             FileName = fileName.Replace('/', '\\');
             FileIsAFile = fileIsAFile;
             FileSize = fileSize;
             FileLastAccess = fileLastAccess;
          }
       }

       /// <summary>
       /// One known error: its number is returned to callers, its code is used inside, and its text
       /// is German.
       /// </summary>
       private struct FehlerEintrag
       {
          public readonly int FehlerNr;
          public readonly string FehlerCode;
          public readonly string FehlerText;

          public FehlerEintrag(int fehlerNr, string fehlerCode, string fehlerText)
          {
             FehlerNr = fehlerNr;
             FehlerCode = fehlerCode;
             FehlerText = fehlerText;
          }
       }

       /// <summary>
       /// The code-page encodings (850, 1252, 28605 and user-defined ones) need their provider.
       /// </summary>
       static PrinoniaFile()
       {
          System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
       }

       public PrinoniaFile()
       {
          FehlerListeInit();
       }

       /// <summary>
       /// A StreamReader skips the encoding's byte-order mark where it starts reading; this is its
       /// length when the stream holds one at start.
       /// </summary>
       private static int PreambleLength(Stream stream, long start, System.Text.Encoding textEncoding)
       {
          byte[] preamble = textEncoding.GetPreamble();
          byte[] head = new byte[preamble.Length];
          stream.Position = start;
          return preamble.Length > 0 && stream.Read(head, 0, head.Length) == head.Length && head.AsSpan().SequenceEqual(preamble) ? preamble.Length : 0;
       }

       /// <summary>
       /// The bytes that iCharsRead characters of a text read from start took in the stream.
       /// </summary>
       private static int TextByteCount(Stream stream, long start, System.Text.Encoding textEncoding, char[] chars, int iCharsRead)
       {
          return PreambleLength(stream, start, textEncoding) + textEncoding.GetByteCount(chars, 0, iCharsRead);
       }

       /// <summary>
       /// The bytes that a line of a wide encoding (UTF-16, UTF-32) took from start, with a
       /// byte-order mark before it and its line end; the byte line reader stops at a 0x00 byte.
       /// </summary>
       private static long WideLineLength(Stream stream, long start, System.Text.Encoding textEncoding, string line)
       {
          long length = PreambleLength(stream, start, textEncoding) + textEncoding.GetByteCount(line ?? string.Empty);
          byte[] end = new byte[textEncoding.GetByteCount("\r\n")];
          stream.Position = start + length;
          string text = textEncoding.GetString(end, 0, stream.Read(end, 0, end.Length));
          return length + (text.StartsWith("\r\n") ? end.Length : text.StartsWith('\r') || text.StartsWith('\n') ? end.Length / 2 : 0);
       }

       /// <summary>
       /// Truncates at the first '\0', but only when it is past index 0. A string that starts with
       /// '\0' is left whole.
       /// </summary>
       private static void SafeRefStr(ref string pBuffer)
       {
         int Wo = pBuffer.IndexOf('\0');
         if (Wo > 0)
         {
            pBuffer = pBuffer.Remove(Wo);
         }
       }

       /// <summary>
       /// The finalizer does not touch the managed streams, which may already be finalized.
       /// </summary>
       ~PrinoniaFile()
       {
          Dispose(false);
       }

       #region EXPORTED

       /// <summary>
       /// Idempotent. The fill, copy and stream methods call it themselves when needed, but
       /// PrinoniaGetFileTableEntry refuses without it.
       /// </summary>
       public int PrinoniaFileInit()
       {
          if (!isInit)
          {
             FehlerListeInit();
             isInit = true;
          }

          return 0;
       }

       public void PrinoniaFileCleanup()
       {
          // Resets the encoding and text mode to their defaults, and closes both streams. After
          // this, isInit is false; the error list stays, so errors keep their numbers.
          UndoImpersonation();
          encoding = PrinoniaEncoding.DefaultEncoding;
          textMode = PrinoniaTextMode.Text;

          if (fileStream != null)
          {
             fileStream.Close();
             fileStream = null;
          }

          if (memoryStream != null)
          {
             memoryStream.Close();
             memoryStream = null;
          }

          // damit PrinoniaFileInit vor allen anderen Funktionen aufgerufen werden muss
          isInit = false;

          // The file table is emptied here. The fill methods never empty it themselves.
          fileTable.Clear();
       }

       /// <summary>
       /// Liefert den Pfad zu speziellen Ordnern.
       /// </summary>
       /// <param name="pSpecialFolderEnum">string SpecialFolderEnum</param>
       /// <returns>string Pfad</returns>
       /// Wenn Pfad zu einem SpecialFolderEnum nicht gefunden wird Liefer einen leeren String zurück
       public string PrinoniaSpecialFolder(string pSpecialFolderEnum)
       {
          // Takes a folder path, not an enum name, and returns it in the system's spelling when it
          // matches a known special folder, compared case-insensitively. For example,
          // "c:\\windows\\system32" returns the System path. An unmatched input gives an empty
          // string.
          string sPathSpecialFolder = string.Empty;

          //Die folgenden IF-Anweisungen werden immer komplett durchlaufen.
          //Grund:
          //In jeder IF-Anweisung wird Pfad neu zugewiesen, sprich die alte Information geht verloren
          //Ich gehe davon aus, dass der Vergleich nicht große Performance-Probleme verursacht, daher belasse ich
          //es bei dieser Umsetzung um eine bessere Lesbarkeit und Verständlichkeit des Codes zu erhalten.

          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
          }

          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
          }
          
          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
          }
          
          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.Cookies).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Cookies);
          }
          
          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.Desktop).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
          }
          
          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
          }
          
          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.Favorites).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Favorites);
          }
          
          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.History).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.History);
          }
          
          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.InternetCache).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.InternetCache);
          }
          
          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
          }
          
          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.MyComputer).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
          }
          
          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
          }
          
          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.MyMusic).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
          }
          
          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.MyPictures).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
          }
          
          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
          }
          
          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
          }
          
          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.Programs).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Programs);
          }
          
          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.Recent).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Recent);
          }
          
          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.SendTo).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.SendTo);
          }
          
          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.StartMenu).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
          }
          
          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.Startup).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
          }
          
          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.System).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.System);
          }
          
          if (pSpecialFolderEnum.ToUpper(System.Globalization.CultureInfo.CurrentCulture) == Environment.GetFolderPath(Environment.SpecialFolder.Templates).ToUpper(System.Globalization.CultureInfo.CurrentCulture))
          {
             sPathSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Templates);
          }

          return sPathSpecialFolder;
        }

       /// <summary>
       /// Füllt die interne Tabelle mit allen Files des angegebenen Pfades.
       /// Achtung: Die interne Tabelle wird nicht zuvor gelöscht.
       /// </summary>
       public int PrinoniaFillFileTable(string pPath, int pUseUtc, ref int pCount)
       {
          return PrinoniaFillFileTableV2(pPath, string.Empty, string.Empty, pUseUtc, ref pCount);
       }

       /// <summary>
       /// Füllt die interne Tabelle mit allen Files des angegebenen Pfades für den angegebenen Zeitraum.
       /// Achtung: Die interne Tabelle wird nicht zuvor gelöscht.
       /// </summary>
       public int PrinoniaFillFileTableV2(string pPath, string pFromFileDateYyyymmdd, string pToFileDateYyyymmdd, int pUseUtc, ref int pCount)
       {
          int lRet = 0;
          lRet = Impersonation();
          if (lRet != 0)
                return lRet;

          // wenn bisher nicht initialisiert, dies nachholen
          if (!isInit)
             PrinoniaFileInit();

          // da keine Parameterprüfung möglich, muss diese hier (ohne Exception Fehler) erfolgen
          int iFromYYYY = 1900;
          int iFromMM = 1;
          int iFromDD = 1;
          DateTime dtFromDate = new DateTime(iFromYYYY, iFromMM, iFromDD);
          if (!string.IsNullOrEmpty(pFromFileDateYyyymmdd))
          {
             try
             {
                if (!int.TryParse(pFromFileDateYyyymmdd.Substring(0, 4), out iFromYYYY))
                {
                   iFromYYYY = 1900;
                }
                if (!int.TryParse(pFromFileDateYyyymmdd.Substring(4, 2), out iFromMM))
                {
                   iFromMM = 1;
                }
                if (!int.TryParse(pFromFileDateYyyymmdd.Substring(6, 2), out iFromDD))
                {
                   iFromDD = 1;
                }
                dtFromDate = new DateTime(iFromYYYY, iFromMM, iFromDD);
             }
             catch (ArgumentOutOfRangeException)
             {
                UndoImpersonation();
                return FehlerGetIDByCode("ADAFILE_PARAMETER");
             }
          }

          // A short date, or an out-of-range month or day such as "20241340", gives the
          // parameter error.
          int iToYYYY = 9999;
          int iToMM = 1;
          int iToDD = 1;
          DateTime dtToDate = new DateTime(iToYYYY, iToMM, iToDD);
          if (!string.IsNullOrEmpty(pToFileDateYyyymmdd))
          {
             try
             {
                if (!int.TryParse(pToFileDateYyyymmdd.Substring(0, 4), out iToYYYY))
                {
                   iToYYYY = 9999;
                }
                if (!int.TryParse(pToFileDateYyyymmdd.Substring(4, 2), out iToMM))
                {
                   iToMM = 1;
                }
                if (!int.TryParse(pToFileDateYyyymmdd.Substring(6, 2), out iToDD))
                {
                   iToDD = 1;
                }
                dtToDate = new DateTime(iToYYYY, iToMM, iToDD);
             }
             catch (ArgumentOutOfRangeException)
             {
                UndoImpersonation();
                return FehlerGetIDByCode("ADAFILE_PARAMETER");
             }
          }

          pCount = 0;
          // The table is not cleared, so numbering goes on from the rows already stored.
          int iFileEntryNo = fileTable.Count;

          try
          {
             DirectoryInfo directoryInfo = new DirectoryInfo(pPath);

             // Subfolders come first and are numbered before files. They take no date filter.
             foreach (DirectoryInfo directory in directoryInfo.GetDirectories())
             {
                iFileEntryNo = iFileEntryNo + 1;
                
                if (pUseUtc == 0)
                {
                   // A folder row stores the listed folder's full path and that folder's creation
                   // time, not the subfolder's own. Its size is always 0.
                   fileTable.Add(new FileEintrag(iFileEntryNo, directoryInfo.FullName, 0, directory.Name, 0, directoryInfo.CreationTime));
                }
                else
                {
                   fileTable.Add(new FileEintrag(iFileEntryNo, directoryInfo.FullName, 0, directory.Name, 0, directoryInfo.CreationTimeUtc));
                }
             }

             foreach (FileInfo file in directoryInfo.GetFiles())
             {
                if (pUseUtc == 0)
                {
                   // if the lastAccess is between From-Date and To-Date then we include the file
                   if ((dtFromDate <= file.LastWriteTime || string.IsNullOrEmpty(pFromFileDateYyyymmdd)) && (dtToDate >= file.LastWriteTime.Date || string.IsNullOrEmpty(pToFileDateYyyymmdd)))
                   {
                      iFileEntryNo = iFileEntryNo + 1;
                      fileTable.Add(new FileEintrag(iFileEntryNo, directoryInfo.FullName, 1, file.Name, file.Length, file.LastWriteTime));
                   }
                }
                else
                {
                   // if the lastAccess is between From-Date and To-Date then we include the file
                   if (dtFromDate <= file.LastWriteTime || string.IsNullOrEmpty(pFromFileDateYyyymmdd))
                   {
                      if (dtToDate >= file.LastWriteTime.Date || string.IsNullOrEmpty(pToFileDateYyyymmdd))
                      {
                         iFileEntryNo = iFileEntryNo + 1;
                         fileTable.Add(new FileEintrag(iFileEntryNo, directoryInfo.FullName, 1, file.Name, file.Length, file.LastWriteTimeUtc));
                      }
                   }
                }
             }

             // pCount is the size of the whole table, including rows from earlier fills, not only
             // the rows added now.
             PrinoniaCountFiles(ref pCount);
             UndoImpersonation();
             return 0;
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }
       }

       /// <summary>
       /// Fill file table with all sub folders of a folder, recursively.
       /// Achtung: Die interne Tabelle wird nicht zuvor gelöscht.
       /// </summary>
       public int PrinoniaFillFileTableAllFolders(string pPath, int pUseUtc, ref int pCount)
       {
          int lRet = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          // wenn bisher nicht initialisiert, dies nachholen
          if (!isInit)
             PrinoniaFileInit();

          // Numbering goes on from the rows already stored, as in PrinoniaFillFileTableV2.
          pCount = 0;
          int iFileEntryNo = fileTable.Count;

          try
          {
             DirectoryInfo directoryInfo = new DirectoryInfo(pPath);
             _getSubDirs(directoryInfo, ref iFileEntryNo, pUseUtc);
             PrinoniaCountFiles(ref pCount);
             UndoImpersonation();
             return 0;
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }
       }
      /// <summary>
      /// Depth-first walk that adds only folders. Each folder gets the next number before its
      /// children, so a parent is numbered below its subtree. Each row stores the parent's path and
      /// the parent's creation time.
      /// </summary>
      private void _getSubDirs(DirectoryInfo pDInfo, ref int pFileEntryNo, int pUseUtc)
      {
         foreach (DirectoryInfo directory in pDInfo.GetDirectories())
         {
            pFileEntryNo = pFileEntryNo + 1;
            if (pUseUtc == 0)
            {
               fileTable.Add(new FileEintrag(pFileEntryNo, pDInfo.FullName, 0, directory.Name, 0, pDInfo.CreationTime));
            }
            else
            {
               fileTable.Add(new FileEintrag(pFileEntryNo, pDInfo.FullName, 0, directory.Name, 0, pDInfo.CreationTimeUtc));
            }

            // The recursion has no depth limit and no guard against linked folders. An unreadable
            // folder throws out of the whole walk.
            _getSubDirs(directory, ref pFileEntryNo, pUseUtc);
         }
      }

       /// <summary>
       /// Gibt die Angaben zu einer Datei oder einem Verzeichnis zurück.
       /// </summary>
       public int PrinoniaGetFileTableEntry(int pFileNr, ref string pPath, ref int pIsAFile, ref string pName, ref int pSize, ref string pLastAccess)
       {
          // initialisieren der OUTPUT-Parameter
          pPath = "";
          pIsAFile = 0;
          pName = "";
          pSize = 0;

          // wenn bisher nicht initialisiert, dann error
          if (!isInit)
             return FehlerGetIDByCode("ADAFILE_NOT_INIT");

          // seach entry in filetable; an unknown number gives the no-data error
          if (!fileTable.Exists(delegate(FileEintrag searchItem) { return searchItem.FileNr == pFileNr; }))
             return FehlerGetIDByCode("ADAFILE_NO_DATA");
          FileEintrag fe = fileTable.Find(delegate(FileEintrag searchItem) { return searchItem.FileNr == pFileNr; });

          pPath = fe.FilePath;
          pIsAFile = fe.FileIsAFile;
          pName = fe.FileName;
          // The size is cast from Int64 to int, so sizes above int.MaxValue keep only the low 32
          // bits.
          pSize = (int)fe.FileSize;
          // The date text uses the current culture's default format.
          pLastAccess = fe.FileLastAccess.ToString();

          return 0;
       }

       /// <summary>
       /// Anzahl der Verzeichnisse/Datei-Einträge in der dynamischen Tabelle zurück.
       /// </summary>
       public void PrinoniaCountFiles(ref int pCount)
       {
          pCount = fileTable.Count;
       }

       /// <summary>
       /// Gibt den Dateinamen in der FileTable zurück.
       /// </summary>
       /// <param name="pFileNr">ID der Datei in der FileTable</param>
       /// <returns>Dateiname</returns>
       public string PrinoniaGetFileNameById(int pFileNr)
       {
          // Returns null when no entry has this number, because Find yields a default struct.
          return fileTable.Find(delegate(FileEintrag searchItem) { return searchItem.FileNr == pFileNr; }).FileName;
       }


       /// <summary>
       /// Ersetze Zeichenfolge sTextToReplace in sSourceFileName durch sNewText und schreibe das Ergebnis als neue Datei sTargetFileName.
       /// Die Quelldatei wird in Blöcken der Länge iChunkLength gelesen.
       /// Liefert 0 oder einen Fehlercode.
       /// </summary>
       public int PrinoniaReplaceTextInFile(string sSourceFileName, string sTargetFileName, string sTextToReplace, string sNewText, int iChunkLength)
       {
          int lRet = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          // wenn bisher nicht initialisiert, dies nachholen
          if (!isInit)
             PrinoniaFileInit();

          // da keine Parameterprüfung möglich, muss diese hier (ohne Exception Fehler) erfolgen
          if (string.IsNullOrEmpty(sSourceFileName))
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          if (!File.Exists(sSourceFileName))
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_SOURCEFILE_NOT_EXISTS");
          }

          if (string.IsNullOrEmpty(sTargetFileName))
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          // The source and target must differ as exact strings, because the target is deleted
          // before the copy starts. A path spelled differently for the same file passes this
          // check.
          if (sSourceFileName == sTargetFileName)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          // An existing target is deleted before the remaining parameters are checked, so the
          // target is already gone when a later check returns an error.
          if (File.Exists(sTargetFileName))
          {
             File.Delete(sTargetFileName);
          }

          if (string.IsNullOrEmpty(sTextToReplace))
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          if (string.IsNullOrEmpty(sNewText))
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          if (iChunkLength <= 0)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }

          try
          {
             // Chunks of iChunkLength characters are read one after the other. What could be the
             // start of a match reaching into the next chunk (the last sTextToReplace.Length - 1
             // characters) is held back, unless a complete match covers it; a held-back match is
             // replaced with the next chunk. For example, "abcabc" in chunks of 4 with "abc"
             // replaces "abc", then holds back "a" for "abc" of the next chunk.
             Char[] caBuf = new Char[iChunkLength];
             int iReplaceLen = sTextToReplace.Length;
             string sPending = string.Empty;

             StreamReader myFile = new StreamReader(sSourceFileName);
             StreamWriter newFile = new StreamWriter(sTargetFileName);

             while (true)
             {
                int iCharsRead = myFile.ReadBlock(caBuf, 0, iChunkLength);
                sPending += _ConvertToString(caBuf, iCharsRead);

                if (iCharsRead == 0)
                {
                   newFile.Write(sPending.Replace(sTextToReplace, sNewText));
                   break;
                }

                int iCut = sPending.Length - Math.Min(sPending.Length, iReplaceLen - 1);
                for (int iMatch = sPending.IndexOf(sTextToReplace, StringComparison.Ordinal);
                     iMatch != -1 && iMatch < iCut;
                     iMatch = sPending.IndexOf(sTextToReplace, iMatch + iReplaceLen, StringComparison.Ordinal))
                {
                   iCut = Math.Max(iCut, iMatch + iReplaceLen);
                }

                newFile.Write(sPending.Substring(0, iCut).Replace(sTextToReplace, sNewText));
                sPending = sPending.Substring(iCut);
             }

             // The readers are closed only on the normal path. Returning 0 here skips
             // UndoImpersonation, unlike the error paths.
             myFile.Close();
             newFile.Close();

             return 0;
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }
       }

       /// <summary>
       /// Search for a text in a pdf file is not supported, an error code is always returned.
       /// </summary>
       public int PrinoniaFindTextinPdfFile(string sSourcePdfFileName, string sSearchStr, ref bool bFound, ref string errorText)
       {
          // Never searches. It returns the null-pointer code for every input and leaves bFound and
          // errorText unchanged.
          return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
       }

       /// <summary>
       /// Copies only the first count chars, so leftovers from a longer earlier read in the reused
       /// buffer are dropped.
       /// </summary>
       private string _ConvertToString(Char[] buffer, int count)
       {
          // Convert char array to string
          StringBuilder sb = new StringBuilder(buffer.Length);

          // Append all chars in array
          for (int i = 0; i < count; i++)
             sb.Append(buffer[i]);

          // Return buffer content
          return sb.ToString();
       }

       /// <summary>
       /// Prüfung, ob der angegebene Ordner existiert.
       /// </summary>
       public int PrinoniaFolderExists(string pPath)
       {
          int lRet = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          // wenn bisher nicht initialisiert, dies nachholen
          if (!isInit)
          {
             PrinoniaFileInit();
          }

          // da keine Parameterprüfung möglich, muss diese hier (ohne Exception Fehler) erfolgen

          try
          {
             // Any failure to see the folder, including missing rights or a bad path, returns
             // ADAFILE_NO_DATA rather than an exception.
             if (!Directory.Exists(pPath))
             {
                UndoImpersonation();
                return FehlerGetIDByCode("ADAFILE_NO_DATA");
             }
             else
             {
                UndoImpersonation();
                return 0;
             }
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }
       }

       /// <summary>
       /// Ordner anlegen.
       /// </summary>
       public int PrinoniaCreateFolder(string pPath)
       {
          int lRet = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          // wenn bisher nicht initialisiert, dies nachholen
          if (!isInit)
          {
             PrinoniaFileInit();
          }

          // da keine Parameterprüfung möglich, muss diese hier (ohne Exception Fehler) erfolgen

          try
          {
             // It creates all missing parent folders too, and an existing folder is success.
             Directory.CreateDirectory(pPath);
             UndoImpersonation();
             return 0;
          }
          catch (PathTooLongException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PATH_TO_LONG");
          }
          catch (DirectoryNotFoundException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PATH_NOT_FOUND");
          }
          catch (IOException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (UnauthorizedAccessException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ArgumentException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }
       }

       /// <summary>
       /// Ordner anlegen, wenn dieser noch nicht existiert.
       /// </summary>
       public int PrinoniaCreateFolderIfNotExists(string pPath)
       {
          int lRet = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          // wenn bisher nicht initialisiert, dies nachholen
          if (!isInit)
          {
             PrinoniaFileInit();
          }

          // da keine Parameterprüfung möglich, muss diese hier (ohne Exception Fehler) erfolgen

          try
          {
             // CreateDirectory already succeeds on an existing folder. The check only skips the
             // call.
             if (!Directory.Exists(pPath))
             {
                Directory.CreateDirectory(pPath);
             }


             UndoImpersonation();
             return 0;
          }
          catch (PathTooLongException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PATH_TO_LONG");
          }
          catch (DirectoryNotFoundException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PATH_NOT_FOUND");
          }
          catch (IOException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (UnauthorizedAccessException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ArgumentException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }
       }

       /// <summary>
       /// Ordner löschen, wenn dieser existiert.
       /// </summary>
       public int PrinoniaDeleteFolderIfExists(string pPath)
       {
          int lRet = 0;
          bool recursive = true;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          // wenn bisher nicht initialisiert, dies nachholen
          if (!isInit)
          {
             PrinoniaFileInit();
          }

          // da keine Parameterprüfung möglich, muss diese hier (ohne Exception Fehler) erfolgen

          try
          {
             // Deletes recursively, including all contents. A missing folder is success.
             if (Directory.Exists(pPath))
             {
                Directory.Delete(pPath, recursive);
             }

             UndoImpersonation();
             return 0;
          }
          catch (PathTooLongException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PATH_TO_LONG");
          }
          catch (DirectoryNotFoundException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PATH_NOT_FOUND");
          }
          catch (IOException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (UnauthorizedAccessException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ArgumentException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }
       }

       /// <summary>
       /// Prüfung, ob die angegebene Datei existiert.
       /// </summary>
       public int PrinoniaFileExists(string sFileName)
       {
          int lRet = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          // wenn bisher nicht initialisiert, dies nachholen
          if (!isInit)
          {
             PrinoniaFileInit();
          }

          // da keine Parameterprüfung möglich, muss diese hier (ohne Exception Fehler) erfolgen
          if (string.IsNullOrEmpty(sFileName))
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }

          try
          {
             // File.Exists returns false instead of throwing for bad paths or missing rights, so
             // those cases give ADAFILE_NO_DATA.
             if (File.Exists(sFileName))
             {
                UndoImpersonation();
                return 0;
             }
             else
             {
                UndoImpersonation();
                return FehlerGetIDByCode("ADAFILE_NO_DATA");
             }
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }
       }

       /// <summary>
       /// Datei löschen, wenn diese existiert.
       /// </summary>
       public int PrinoniaDeleteFile(string sFileName)
       {
          int lRet = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          // wenn bisher nicht initialisiert, dies nachholen
          if (!isInit)
          {
             PrinoniaFileInit();
          }

          // da keine Parameterprüfung möglich, muss diese hier (ohne Exception Fehler) erfolgen
          if (string.IsNullOrEmpty(sFileName))
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }

          try
          {
             // File.Delete does not fail on a missing file, so this behaves like the IfExists
             // variant, apart from a missing folder.
             File.Delete(sFileName);
             UndoImpersonation();
             return 0;
          }
          catch (PathTooLongException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PATH_TO_LONG");
          }
          catch (DirectoryNotFoundException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PATH_NOT_FOUND");
          }
          catch (IOException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (UnauthorizedAccessException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ArgumentException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }
       }

       /// <summary>
       /// Datei löschen, wenn diese existiert.
       /// </summary>
       public int PrinoniaDeleteFileIfExists(string sFileName)
       {
          int lRet = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          // wenn bisher nicht initialisiert, dies nachholen
          if (!isInit)
          {
             PrinoniaFileInit();
          }

          // da keine Parameterprüfung möglich, muss diese hier (ohne Exception Fehler) erfolgen
          if (string.IsNullOrEmpty(sFileName))
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }

          try
          {
             if (File.Exists(sFileName))
             {
                File.Delete(sFileName);
             }


             UndoImpersonation();
             return 0;
          }
          catch (PathTooLongException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PATH_TO_LONG");
          }
          catch (DirectoryNotFoundException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PATH_NOT_FOUND");
          }
          catch (IOException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (UnauthorizedAccessException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ArgumentException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }
       }

       /// <summary>
       /// Datei von sSourceFileName nach sTargetFileName kopieren.
       /// iOverwrite == individuell, explizite 1 bedeutet, dass ein bereits exisitierendes sTargetFileName überschrieben werden soll 
       /// </summary>
       public int PrinoniaCopyFile(string sSourceFileName, string sTargetFileName, int iOverwrite)
       {
          int lRet = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          // wenn bisher nicht initialisiert, dies nachholen
          if (!isInit)
          {
             PrinoniaFileInit();
          }

          // da keine Parameterprüfung möglich, muss diese hier (ohne Exception Fehler) erfolgen
          if (string.IsNullOrEmpty(sSourceFileName))
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          if (!File.Exists(sSourceFileName))
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_SOURCEFILE_NOT_EXISTS");
          }

          if (string.IsNullOrEmpty(sTargetFileName))
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          if (sSourceFileName == sTargetFileName)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }

          // Only an explicit 1 overwrites an existing target.
          if (iOverwrite != 1 && File.Exists(sTargetFileName))
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_EXISTS");
          }

          try
          {
             File.Copy(sSourceFileName, sTargetFileName, iOverwrite == 1);
             // Success returns without UndoImpersonation, unlike the error paths.
             return 0;
          }
          catch (FileNotFoundException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_SOURCEFILE_NOT_EXISTS");
          }
          catch (PathTooLongException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PATH_TO_LONG");
          }
          catch (DirectoryNotFoundException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PATH_NOT_FOUND");
          }
          catch (IOException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (UnauthorizedAccessException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ArgumentException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }
       }

       /// <summary>
       /// Datei von sSourceFileName nach sTargetFileName verschieben.
       /// </summary>
       public int PrinoniaMoveFile(string sSourceFileName, string sTargetFileName)
       {
          int lRet = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          // wenn bisher nicht initialisiert, dies nachholen
          if (!isInit)
          {
             PrinoniaFileInit();
          }

          // da keine Parameterprüfung möglich, muss diese hier (ohne Exception Fehler) erfolgen
          if (string.IsNullOrEmpty(sSourceFileName))
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          if (!File.Exists(sSourceFileName))
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_SOURCEFILE_NOT_EXISTS");
          }

          if (string.IsNullOrEmpty(sTargetFileName))
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          if (sSourceFileName == sTargetFileName)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }

          // The target is deleted outside the try block, so its exceptions propagate. File.Move is
          // then called with no overwrite. A target that differs from the source only in letter
          // case may be the source itself, so it is not deleted.
          if (File.Exists(sTargetFileName) && !string.Equals(Path.GetFullPath(sSourceFileName), Path.GetFullPath(sTargetFileName), StringComparison.OrdinalIgnoreCase))
             File.Delete(sTargetFileName);

          try
          {
             File.Move(sSourceFileName, sTargetFileName);
             // Success returns without UndoImpersonation, unlike the error paths.
             return 0;
          }
          catch (FileNotFoundException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_SOURCEFILE_NOT_EXISTS");
          }
          catch (PathTooLongException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PATH_TO_LONG");
          }
          catch (DirectoryNotFoundException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PATH_NOT_FOUND");
          }
          catch (IOException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (UnauthorizedAccessException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ArgumentException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }
       }

       /// <summary>
       /// Setzt die Codepage einer benutzerdefinierten Umwandlung 
       /// (wichtig für Dateioperationen mit Encoding ADAFILE_ENCODING_USERDEFINED_CODEPAGE)
       /// </summary>
       public int PrinoniaSetUserDefinedEncoding(int iCodepage)
       {
          if (!isInit)
          {
             PrinoniaFileInit();
          }

          // The code page must be positive. The encoding mode is switched before the code page is
          // validated, so a failed call leaves UserDefinedCodePage set with the previous or zero
          // code page.
          if (iCodepage <= 0)
             return FehlerGetIDByCode("ADAFILE_PARAMETER");

          encoding = PrinoniaEncoding.UserDefinedCodePage;

          try
          {
             // Called only so that an unknown code page throws here rather than on a later use.
             System.Text.Encoding.GetEncoding(iCodepage);
             userDefinedCodePage = iCodepage;
             return 0;
          }
          catch (ArgumentException)
          {
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (NotSupportedException)
          {
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
       }

       /// <summary>
       /// Wandelt Zeichenfolgen mit unterschiedlichem Encoding um
       /// </summary>
       public int PrinoniaEncodeString(int iPrinoniaFileEncodingFrom, string sInString, int iPrinoniaFileEncodingTo, ref string sOutString)
       {
          sOutString = string.Empty;

          if (string.IsNullOrEmpty(sInString))
          {
             sOutString = string.Empty;
             return 0;
          }

          // Identical encoding numbers return the input unchanged, without a round-trip.
          if (iPrinoniaFileEncodingFrom == iPrinoniaFileEncodingTo)
          {
             sOutString = sInString;
             return 0;
          }

          // wenn bisher nicht initialisiert, dies nachholen
          if (!isInit)
          {
             PrinoniaFileInit();
          }

          // da keine Parameterprüfung möglich, muss diese hier (ohne Exception Fehler) erfolgen

          try
          {
             // The string is encoded in the source encoding, converted to the target encoding, and
             // decoded in the target encoding. Characters the source cannot hold are replaced on
             // the way, which is why equal input and output are not guaranteed.
             byte[] baByteArray = GetSystemEncoding((PrinoniaEncoding)iPrinoniaFileEncodingFrom).GetBytes(sInString);
             byte[] baOut = System.Text.Encoding.Convert(GetSystemEncoding((PrinoniaEncoding)iPrinoniaFileEncodingFrom), GetSystemEncoding((PrinoniaEncoding)iPrinoniaFileEncodingTo), baByteArray);
             Char[] caBuf = new Char[GetSystemEncoding((PrinoniaEncoding)iPrinoniaFileEncodingTo).GetCharCount(baOut, 0, baOut.Length)];
             GetSystemEncoding((PrinoniaEncoding)iPrinoniaFileEncodingTo).GetChars(baOut, 0, baOut.Length, caBuf, 0);
             sOutString = new string(caBuf);

             baByteArray = null;
             baOut = null;
             caBuf = null;

             return 0;
          }
          catch (ArgumentNullException)
          {
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (System.Text.EncoderFallbackException)
          {
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (System.Text.DecoderFallbackException)
          {
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (ArgumentOutOfRangeException)
          {
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (ArgumentException)
          {
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
       }

       /// <summary>
       /// Gibt ein Array of Byte zurück
       /// </summary>
       public int PrinoniaGetByteArray(string sInString, int iPrinoniaFileEncoding, ref byte[] baByteArrayOfString)
       {
          // An empty string is an error here, unlike PrinoniaEncodeString, which returns an empty
          // output.
          if (string.IsNullOrEmpty(sInString))
          {
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }

          // wenn bisher nicht initialisiert, dies nachholen
          if (!isInit)
          {
             PrinoniaFileInit();
          }

          // da keine Parameterprüfung möglich, muss diese hier (ohne Exception Fehler) erfolgen

          try
          {
             baByteArrayOfString = GetSystemEncoding((PrinoniaEncoding)iPrinoniaFileEncoding).GetBytes(sInString);
             return 0;
          }
          catch (ArgumentNullException)
          {
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (System.Text.EncoderFallbackException)
          {
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
       }

       /// <summary>
       /// Öffnet die angegebene Datei.
       /// </summary>
       public int PrinoniaFileOpen(string sFileName, int iPrinoniaFileMode, int iPrinoniaFileAccess, int iPrinoniaFileEncoding, int iPrinoniaTextMode)
       {
          int lRet = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          // The encoding and text mode are stored before any check, so a failed open still changes
          // the state used by later reads and writes.
          encoding = (PrinoniaEncoding)iPrinoniaFileEncoding;
          textMode = (PrinoniaTextMode)iPrinoniaTextMode;

          // Only one file may be open at a time, and PrinoniaFileClose must come first.
          if (fileStream != null)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_ANOTHER_FILE_OPEN");
          }

          // wenn bisher nicht initialisiert, dies nachholen
          if (!isInit)
          {
             PrinoniaFileInit();
          }

          // da keine Parameterprüfung möglich, muss diese hier (ohne Exception Fehler) erfolgen
          if (string.IsNullOrEmpty(sFileName))
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }

          try
          {
             fileStream = File.Open(sFileName, _GetSystemFileMode((PrinoniaFileMode)iPrinoniaFileMode), _GetSystemFileAccess((PrinoniaFileAccess)iPrinoniaFileAccess));
             UndoImpersonation();
             return 0;
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ArgumentOutOfRangeException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (FileNotFoundException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (ArgumentException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (PathTooLongException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PATH_TO_LONG");
          }
          catch (IOException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (UnauthorizedAccessException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (NotSupportedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }
       }

       /// <summary>
       /// Hilfsfunktion, öffnet die angegebene Datei im ReadOnly-Mode.
       /// </summary>
       public int PrinoniaFileOpenRead(string sFileName)
       {
          return PrinoniaFileOpen(sFileName,
                                (int)PrinoniaFileMode.Open,
                                (int)PrinoniaFileAccess.Read,
                                (int)encoding,
                                (int)textMode);
       }

       /// <summary>
       /// Hilfsfunktion, öffnet die angegebene Datei im WriteOnly-Mode.
       /// </summary>
       public int PrinoniaFileOpenWrite(string sFileName)
       {
          // Open mode, so the file must already exist. Writes start at position 0 and overwrite in
          // place.
          return PrinoniaFileOpen(sFileName,
                        (int)PrinoniaFileMode.Open,
                          (int)PrinoniaFileAccess.Write,
                          (int)encoding,
                          (int)textMode);
       }

       /// <summary>
       /// Hilfsfunktion, öffnet die angegebene Datei als Text-Datei im ReadOnly-Mode.
       /// </summary>
       public int PrinoniaFileOpenText(string sFileName)
       {
          return PrinoniaFileOpen(sFileName,
                        (int)PrinoniaFileMode.Open,
                          (int)PrinoniaFileAccess.Read,
                          (int)encoding,
                          (int)PrinoniaTextMode.Text);
       }

       /// <summary>
       /// Hilfsfunktion, erzeugt die angegebene Datei und öffnet sie.
       /// </summary>
       public int PrinoniaFileCreate(string sFileName)
       {
          // CreateNew fails with an IOException, mapped to ADAFILE_FILE_RIGHTS, when the file
          // already exists.
          return PrinoniaFileOpen(sFileName,
                        (int)PrinoniaFileMode.CreateNew,
                          (int)PrinoniaFileAccess.ReadWrite,
                          (int)encoding,
                          (int)textMode);
       }

       /// <summary>
       /// Hilfsfunktion, erzeugt die angegebene Datei als Text-Datei und öffnet sie im WriteOnly-Mode.
       /// </summary>
       public int PrinoniaFileCreateText(string sFileName)
       {
          return PrinoniaFileOpen(sFileName,
                        (int)PrinoniaFileMode.CreateNew,
                          (int)PrinoniaFileAccess.Write,
                          (int)encoding,
                          (int)PrinoniaTextMode.Text);
       }

       /// <summary>
       /// Erstellt einen vorgegebenen Dateinamen, ergänzt um die angegeben Dateiextension im WriteOnly-Mode
       /// </summary>
       public int PrinoniaFileCreateTempFile(string sFileExtension, int iPrinoniaFileEncoding, int iPrinoniaTextMode, ref string sFileName)
       {
          int lRet = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          encoding = (PrinoniaEncoding)iPrinoniaFileEncoding;
          textMode = (PrinoniaTextMode)iPrinoniaTextMode;

          sFileName = string.Empty;

          if (fileStream != null)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_ANOTHER_FILE_OPEN");
          }

          // wenn bisher nicht initialisiert, dies nachholen
          if (!isInit)
          {
             PrinoniaFileInit();
          }

          // da keine Parameterprüfung möglich, muss diese hier (ohne Exception Fehler) erfolgen
          if (string.IsNullOrEmpty(sFileExtension))
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }

          try
          {
             string pPath = Path.GetTempPath();
             // A new GUID names the file, so a clash is unlikely. The existence check still
             // returns ADAFILE_FILE_EXISTS instead of overwriting.
             string pFileName = string.Format("{0}.{1}", Guid.NewGuid().ToString(), sFileExtension);
             pFileName = Path.Combine(pPath, pFileName);

             if (File.Exists(pFileName))
             {
                UndoImpersonation();
                return FehlerGetIDByCode("ADAFILE_FILE_EXISTS");
             }

             // Opened with Create and Write only, whatever text mode is requested, so the file
             // can't be read back through this handle.
             fileStream = File.Open(pFileName, _GetSystemFileMode(PrinoniaFileMode.Create), _GetSystemFileAccess(PrinoniaFileAccess.Write));
             UndoImpersonation();

             sFileName = pFileName;
             return 0;
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ArgumentOutOfRangeException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (FileNotFoundException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (ArgumentException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (PathTooLongException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PATH_TO_LONG");
          }
          catch (IOException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (UnauthorizedAccessException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (NotSupportedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }
       }

       /// <summary>
       /// Kopiert den Inhalt der aktuellen Datei in einen Memory Stream.
       /// </summary>
       public int PrinoniaFileCopyToMemStrm()
       {
          int lRet = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          if (fileStream == null)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_NOT_OPEN");
          }

          if (memoryStream != null)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_ANOTHER_STREAM_OPEN");
          }

          try
          {
             string sBuffer = string.Empty;
             // The file is read from the start whatever the current position, and the position
             // ends at the file's end.
             fileStream.Position = 0;
             int iBytesRead = 0;
             lRet = PrinoniaFileReadToEnd(ref sBuffer, ref iBytesRead);
             if (lRet != 0)
                return lRet;

             // The text read with the current encoding is re-encoded with that same encoding into
             // the new memory stream.
             lRet = PrinoniaMemStrmCreate(sBuffer, (int)encoding, (int)textMode);
             if (lRet != 0)
                return lRet;

             return 0;
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ArgumentException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (IOException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (NotSupportedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }
       }

       /// <summary>
       /// Schreibt sValue in die Datei. Es erfolgt __keine__ Encodierung bzw Decodierung.
       /// Der String muss also bereits codiert sein.
       /// </summary>
       public int PrinoniaFileWrite(string sValue)
       {
          int lRet = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          if (fileStream == null)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_NOT_OPEN");
          }

          try
          {
             if (textMode == PrinoniaTextMode.Binary)
             {
                // Binary mode still encodes the string with the current encoding. It only skips
                // the StreamWriter and therefore any preamble.
                byte[] b = GetSystemEncoding(encoding).GetBytes(sValue);
                // Writer objects are not disposed, because disposing them would close the shared
                // fileStream. Flush pushes the bytes through.
                BinaryWriter bwStreamWriter = new BinaryWriter(fileStream);
                bwStreamWriter.Write(b);
                bwStreamWriter.Flush();
             }
             else
             {
                // A new StreamWriter on a stream at position 0 can emit the encoding's preamble,
                // such as a UTF-8 BOM, before the text.
                StreamWriter swStreamWriter = new StreamWriter(fileStream, GetSystemEncoding(encoding));
                swStreamWriter.Write(sValue);
                swStreamWriter.Flush();
             }
             return 0;
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ArgumentException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (IOException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (NotSupportedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }
       }

       /// <summary>
       /// Schreibt sValue_ als neue Zeile in die Datei.
       /// Es erfolgt __keine__ Encodierung bzw Decodierung.
       /// Der String muss also bereits codiert sein.
       /// </summary>
       public int PrinoniaFileWriteLine(string sValue)
       {
          int lRet = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          if (fileStream == null)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_NOT_OPEN");
          }

          // Line writes are refused in binary mode. The error code's name says the opposite, but
          // it is the code used for this case.
          if (textMode == PrinoniaTextMode.Binary)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NOT_IN_BINARY_MODE");
          }

          try
          {
             StreamWriter swStreamWriter = new StreamWriter(fileStream, GetSystemEncoding(encoding));
             swStreamWriter.WriteLine(sValue);
             swStreamWriter.Flush();
             return 0;
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ArgumentException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (IOException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (NotSupportedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }

       }

       /// <summary>
       /// Liefert, ob das Ende des Datei-Streams erreicht ist.
       /// </summary>
       public bool PrinoniaFileEof()
       {
          if (fileStream == null)
          {
             return true;
          }
          else
          {
             // Returns true when no file is open, so loops on it end at once.
             return ((fileStream.Position >= fileStream.Length));
          }
       }

       /// <summary>
       /// Liefert die Länge des Datei-Streams.
       /// </summary>
       public Int64 PrinoniaFileGetLen()
       {
          if (fileStream == null)
          {
             return 0;
          }
          else
          {
             return fileStream.Length;
          }
       }

       /// <summary>
       /// Liefert die aktuelle Position im Datei-Stream.
       /// </summary>
       public Int64 PrinoniaFileGetPosition()
       {
          if (fileStream == null)
          {
             return 0;
          }
          else
          {
             return fileStream.Position;
          }
       }

       /// <summary>
       /// Setzt die aktuelle Position im Datei-Stream.
       /// </summary>
       public bool PrinoniaFileSetPosition(Int64 lNewPosition)
       {
          if (fileStream == null)
          {
             return false;
          }
          else
          {
             // Setting a position past the end is allowed, and reads then return nothing.
             fileStream.Position = lNewPosition;
             return true;
          }
       }

       /// <summary>
       /// Setzt die aktuelle Position im Datei-Stream.
       /// </summary>
       public bool PrinoniaFileSetPositionCom(Int32 lNewPosition)
       {
          // Widens the Int32 to Int64 for callers that pass only 32-bit values.
          return PrinoniaFileSetPosition(lNewPosition);
       }

       /// <summary>
       /// Setzt die aktuelle Position im Datei-Stream.
       /// </summary>
       public Int64 PrinoniaFileSeek(Int64 lOffet, int iPrinoniaSeekOrgin)
       {
          if (fileStream == null)
          {
             return 0;
          }
          else
          {
             return fileStream.Seek(lOffet, _GetSystemSeekOrgin((PrinoniaSeekOrgin)iPrinoniaSeekOrgin));
          }
       }

       /// <summary>
       /// Liest iCount Bytes von iIndex.
       /// Um diese encodiert zu bekommen muss anschliessend PrinoniaDecodeString aufgerufen werden.
       /// iBytesRead gibt die tatsächlich gelesene Anzahl her. Die Anzahl ist immer kleiner
       /// als iCount für das LastChunk.
       /// </summary>
       public int PrinoniaFileRead(int iIndex, int iCount, ref string sValue, ref int iBytesRead)
       {
          int lRet = 0;
          iBytesRead = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          if (fileStream == null)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_NOT_OPEN");
          }

          try
          {

             Int64 olPosition = fileStream.Position;
             // A non-zero iIndex is the position to read from.
             if (iIndex != 0)
                fileStream.Position = iIndex;

             if (textMode == PrinoniaTextMode.Binary)
             {
                BinaryReader srStreamReader = new BinaryReader(fileStream);
                byte[] baBuf = new byte[iCount];
                iBytesRead = srStreamReader.Read(baBuf, 0, iCount);
                // Hex pairs of the bytes read, of the form "41-42", which is not the decoded bytes.
                sValue = BitConverter.ToString(baBuf, 0, iBytesRead);
             }
             else
             {
                System.Text.Encoding textEncoding = GetSystemEncoding(encoding);
                StreamReader srStreamReader = new StreamReader(fileStream, textEncoding, false);
                Char[] caBuf = new Char[iCount];
                int iCharsRead = srStreamReader.Read(caBuf, 0, iCount);
                sValue = new string(caBuf);
                iBytesRead = TextByteCount(fileStream, iIndex == 0 ? olPosition : iIndex, textEncoding, caBuf, iCharsRead);
             }

             // The stream is repositioned by hand because a text-mode StreamReader reads ahead
             // into its own buffer and leaves fileStream.Position past the characters it returned.
             // With iIndex 0 the new position is the old position plus iBytesRead. For example,
             // 100 + 5 gives 105, capped at the stream length.
             if (iIndex == 0)
             {
                // Wenn Index = 0 ist, dann muss die aktuelle Position dazu kommen
                if ((olPosition + iBytesRead) > fileStream.Length)
                {
                   // nicht erlaubt, setze Position auf Dateiende
                   fileStream.Position = fileStream.Length;
                }
                else
                {
                   fileStream.Position = olPosition + iBytesRead;
                }
             }
             else
             {
                if ((iIndex + iBytesRead) > fileStream.Length)
                {
                   // nicht erlaubt, setze Position auf Dateiende
                   fileStream.Position = fileStream.Length;
                }
                else
                {
                   fileStream.Position = iIndex + iBytesRead;
                }
             }

             // In text mode the char buffer holds iCount characters, and any slots not filled stay
             // '\0'. SafeRefStr trims at the first '\0'. For example, iCount 5 with 3 read gives
             // "abc\0\0", which becomes "abc". In binary mode BitConverter.ToString yields hex
             // pairs joined by dashes, such as "41-42-00", so no '\0' appears.
             SafeRefStr(ref sValue);
             return 0;
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ArgumentException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (IOException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (NotSupportedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }
       }

       /// <summary>
       /// Liest von der aktuellen Position bis zum Ende der Zeile.
       /// Um diese encodiert zu bekommen muss anschliessend PrinoniaDecodeString aufgerufen werden.
       /// </summary>
       public int PrinoniaFileReadLine(ref string sValue, ref int iBytesRead)
       {
          int lRet = 0;
          iBytesRead = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          if (fileStream == null)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_NOT_OPEN");
          }

          if (textMode == PrinoniaTextMode.Binary)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NOT_IN_BINARY_MODE");
          }

          // since VB6 doesn't support unicode, we must stop on CHR(13),CHR(10),CHR(0)
          try
          {
             // Two passes are made over the line. PrinoniaStreamLineReader first measures how far the
             // line reaches in the stream. The stream is then rewound and a StreamReader decodes
             // the text. Because the StreamReader reads ahead, the final position comes from the
             // first pass, or from WideLineLength where a line end takes more than one byte.
             Int64 olPosition = fileStream.Position;
             PrinoniaStreamLineReader LineReader = new PrinoniaStreamLineReader(fileStream);
             LineReader.ReadLine();
             Int64 olPositionDelta = LineReader.CurrentPosition;
             fileStream.Position = olPosition;
             StreamReader srStreamReader = new StreamReader(fileStream, GetSystemEncoding(encoding), false);
             // With no line left, an empty line is read and the stream stays at its end.
             sValue = srStreamReader.ReadLine() ?? string.Empty;
             if (GetSystemEncoding(encoding).GetByteCount("\n") > 1)
                olPositionDelta = WideLineLength(fileStream, olPosition, GetSystemEncoding(encoding), sValue);
             // The position is set from the measured delta, not from the StreamReader. For
             // example, a start of 40 and a delta of 12 leave the stream at 52.
             fileStream.Position = olPosition + olPositionDelta;

             SafeRefStr(ref sValue);
             // iBytesRead is the measured delta, not the length of sValue.
             iBytesRead = (int)olPositionDelta;

             return 0;
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ArgumentException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (IOException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (NotSupportedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }

       }

       /// <summary>
       /// Liest von der aktuellen Position bis zum Ende der Datei.
       /// Um diese encodiert zu bekommen muss anschliessend PrinoniaDecodeString aufgerufen werden.
       /// </summary>
       public int PrinoniaFileReadToEnd(ref string sValue, ref int iBytesRead)
       {
          int lRet = 0;
          iBytesRead = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          if (fileStream == null)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_NOT_OPEN");
          }

          try
          {
             if (textMode == PrinoniaTextMode.Binary)
             {
                BinaryReader srStreamReader = new BinaryReader(fileStream);
                Int64 lReadLen = fileStream.Length - fileStream.Position;
                // The remaining length is cast to int for Read, so more than int.MaxValue bytes
                // cannot be read in one call.
                byte[] baBuf = new byte[lReadLen];
                int iRead = srStreamReader.Read(baBuf, 0, (int)lReadLen);
                sValue = BitConverter.ToString(baBuf, 0, iRead);
             }
             else
             {
                StreamReader srStreamReader = new StreamReader(fileStream, GetSystemEncoding(encoding), false);
                // ReadToEnd may stop short of nothing, but its buffered read-ahead is why Position
                // is forced to Length afterwards.
                sValue = srStreamReader.ReadToEnd();
             }

             fileStream.Position = fileStream.Length;

             SafeRefStr(ref sValue);
             // iBytesRead is the string length after trimming at the first '\0'. In binary mode
             // that is the length of the hex text, about 3 chars per byte.
             iBytesRead = sValue.Length;

             return 0;
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ArgumentException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (IOException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (NotSupportedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }
       }

       /// <summary>
       /// Liest von der aktuellen Position das nächste Byte.
       /// Um dieses encodiert zu bekommen muss anschliessend PrinoniaDecodeString aufgerufen werden.
       /// </summary>
       public int PrinoniaFileReadNextChar(ref string sValue, ref int iBytesRead)
       {
          // Reads one unit from the current position: one byte in binary mode, one char in text
          // mode.
          return PrinoniaFileRead(0,
                              1,
                              ref sValue,
                              ref iBytesRead);
       }

       /// <summary>
       /// Schliesst eine vorher erfolgreich geöffnete Datei.
       /// </summary>
       public int PrinoniaFileClose()
       {
          // Closing with no open file is not an error.
          if (fileStream != null)
          {
             fileStream.Close();
             fileStream = null;
          }
          return 0;
       }

       public bool PrinoniaGetFileStream(ref System.IO.Stream sStream)
       {
          try
          {
             // Returns the live stream, or null. Closing it from outside leaves this object
             // holding a closed stream until PrinoniaFileClose.
             sStream = fileStream;
             return true;
          }
          catch
          {
             return false;
          }
       }

       /// <summary>
       /// Speicher einen stream in der memoryStream (sData = "") oder aus einem String (sData <> "")
       /// korrekte DateiEncodierung bzw Decodierung wird schon in den Strom geschrieben.
       /// </summary>
       public int PrinoniaMemStrmCreate(string sData, int iPrinoniaFileEncoding, int iPrinoniaTextMode)
       {
          // The encoding and mode are stored first, so a refused call still changes them.
          encoding = (PrinoniaEncoding)iPrinoniaFileEncoding;
          textMode = (PrinoniaTextMode)iPrinoniaTextMode;

          // This calls UndoImpersonation without having called Impersonation.
          if (memoryStream != null)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_ANOTHER_STREAM_OPEN");
          }

          // wenn bisher nicht initialisiert, dies nachholen
          if (!isInit)
          {
             PrinoniaFileInit();
          }

          // da keine Parameterprüfung möglich, muss diese hier (ohne Exception Fehler) erfolgen

          try
          {
             // Empty or null data gives an empty stream. Otherwise the bytes come from the given
             // encoding without a preamble, and the position stands at their end, where writes go.
             memoryStream = new MemoryStream();
             if (!string.IsNullOrEmpty(sData))
             {
                memoryStream.Write(GetSystemEncoding((PrinoniaEncoding)iPrinoniaFileEncoding).GetBytes(sData));
             }

             return 0;
          }
          catch (ArgumentNullException)
          {
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
       }

       public int PrinoniaMemStrmWriteToFile(string sFileName, bool bOverwrite)
       {
          return PrinoniaMemStrmWriteToFileV2(sFileName, (int)encoding, bOverwrite);
       }

       /// <summary>
       /// schreibt die MemoryStream in eine Datei möglich ist auch ein zweites encoding
       /// bei dem die konvertiertierung des Encoding vorgenommen werden soll.
       /// </summary>
       public int PrinoniaMemStrmWriteToFileV2(string sFileName, int iPrinoniaFileEncoding, bool bOverwrite)
       {
          int lRet = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

         // # MUSS MIT ANGABE DES gewünschten ENCODING AUF AUSGABEDATEI AUFGERUFEN WERDEN
         if (iPrinoniaFileEncoding < 0)
             iPrinoniaFileEncoding = (int)encoding;

          if (memoryStream == null)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_STREAM_NOT_OPEN");
          }

          if (string.IsNullOrEmpty(sFileName))
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }

          if (fileStream != null)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_ANOTHER_FILE_OPEN");
          }

          try
          {
             // delete file if exists and overwrite flag is set
             if (bOverwrite)
             {
                // This goes through the public delete, which maps its own failures to codes.
                lRet = PrinoniaDeleteFileIfExists(sFileName);

                if (lRet != 0)
                   return lRet;
             }

             // check if file not exists
             if (File.Exists(sFileName))
             {
                UndoImpersonation();
                return FehlerGetIDByCode("ADAFILE_FILE_EXISTS");
             }

             string sBuffer = string.Empty;
             // The memory stream is read from the start, and its position ends at its length.
             memoryStream.Position = 0;
             int iBytesRead = 0;
             lRet = PrinoniaMemStrmReadToEnd(ref sBuffer, ref iBytesRead);
             if (lRet != 0)
                return lRet;

             // PrinoniaFileOpen overwrites the encoding field with the target encoding. The finally
             // block puts the memory stream's encoding back.
             PrinoniaEncoding olOriginalEncoding = encoding;

             try
             {
                lRet = PrinoniaFileOpen(sFileName, (int)PrinoniaFileMode.CreateNew, (int)PrinoniaFileAccess.Write, iPrinoniaFileEncoding, (int)textMode);
                if (lRet != 0)
                   return lRet;

                fileStream.Position = 0;

                // wenn das Encoding neu ist, dann muss die Umwandlung selbst vorgenommen werden!
                if (GetSystemEncoding((PrinoniaEncoding)iPrinoniaFileEncoding) != GetSystemEncoding(olOriginalEncoding))
                {
                   string sOutString = string.Empty;
                   lRet = PrinoniaEncodeString((int)olOriginalEncoding, sBuffer, iPrinoniaFileEncoding, ref sOutString);
                   // The result of PrinoniaEncodeString is overwritten, so only the write's result is
                   // checked.
                   lRet = PrinoniaFileWrite(sOutString);
                   sOutString = null;
                }
                else
                {
                   lRet = PrinoniaFileWrite(sBuffer);
                }
             }
             finally
             {
                encoding = olOriginalEncoding;
             }

             // On a failed write the file stays open, because PrinoniaFileClose is reached only on
             // success.
             if (lRet != 0)
                return lRet;

             PrinoniaFileClose();

             return 0;
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ArgumentException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (IOException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (NotSupportedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }
       }

       /// <summary>
       /// Schreibt sValue an das aktuelle encodierte Ende des Data-Streams
       /// </summary>
       public int PrinoniaMemStrmWrite(string sValue)
       {
          int lRet = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          if (memoryStream == null)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_STREAM_NOT_OPEN");
          }

          try
          {
             // Both modes write at the current end of the stream.
             memoryStream.Position = memoryStream.Length;
             if (textMode == PrinoniaTextMode.Binary)
             {
                byte[] b = GetSystemEncoding(encoding).GetBytes(sValue);
                BinaryWriter bwStreamWriter = new BinaryWriter(memoryStream);
                bwStreamWriter.Write(b);
                bwStreamWriter.Flush();
             }
             else
             {
                StreamWriter swStreamWriter = new StreamWriter(memoryStream, GetSystemEncoding(encoding));
                swStreamWriter.Write(sValue);
                swStreamWriter.Flush();
             }
             return 0;
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ArgumentException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (IOException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (NotSupportedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }
       }

       /// <summary>
       /// Schreibt sValue als neue Zeile an das aktuelle Ende der (numerischen) Datei.
       /// </summary>
       public int PrinoniaMemStrmWriteLine(string sValue)
       {
          int lRet = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          if (memoryStream == null)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_STREAM_NOT_OPEN");
          }

          if (textMode == PrinoniaTextMode.Binary)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NOT_IN_BINARY_MODE");
          }


          try
          {
             memoryStream.Position = memoryStream.Length;
             StreamWriter swStreamWriter = new StreamWriter(memoryStream, GetSystemEncoding(encoding));
             swStreamWriter.WriteLine(sValue);
             swStreamWriter.Flush();
             return 0;
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ArgumentException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (IOException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (NotSupportedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }

       }

       /// <summary>
       /// Liefert, ob das Ende des MemStrmptrn erreicht ist.
       /// </summary>
       public bool PrinoniaMemStrmEos()
       {
          if (memoryStream == null)
          {
             return true;
          }
          else
          {
             // Returns true when no stream exists.
             return ((memoryStream.Position >= memoryStream.Length));
          }
       }

       /// <summary>
       /// Liefert die aktuelle Länge des Streams.
       /// </summary>
       public Int64 PrinoniaMemStrmGetLen()
       {
          if (memoryStream == null)
          {
             return 0;
          }
          else
          {
             return memoryStream.Length;
          }
       }

       /// <summary>
       /// Liefert die aktuelle Position im MemStrmptrn.
       /// </summary>
       public Int64 PrinoniaMemStrmGetPosition()
       {
          if (memoryStream == null)
          {
             return 0;
          }
          else
          {
             return memoryStream.Position;
          }
       }

       /// <summary>
       /// Setzt die aktuelle Position im MemStrmptrn.
       /// </summary>
       public bool PrinoniaMemStrmSetPosition(Int64 lNewPosition)
       {
          if (memoryStream == null)
          {
             return false;
          }
          else
          {
             memoryStream.Position = lNewPosition;
             return true;
          }
       }

       /// <summary>
       /// Setzt die aktuelle Position im MemStrmptrn.
       /// </summary>
       public Int64 PrinoniaMemStrmSeek(Int64 lOffet, int iPrinoniaSeekOrgin)
       {
          if (memoryStream == null)
          {
             return 0;
          }
          else
          {
             return memoryStream.Seek(lOffet, _GetSystemSeekOrgin((PrinoniaSeekOrgin)iPrinoniaSeekOrgin));
          }
       }

       /// <summary>
       /// Liest iCount Bytes von iIndex.
       /// Um diese encodiert zu bekommen muss anschliessend PrinoniaDecodeString aufgerufen werden.
       /// iBytesRead gibt die tatsächlich gelesene Anzahl her. Die Anzahl ist immer kleiner
       /// als iCount für das LastChunk.
       /// </summary>
       public int PrinoniaMemStrmRead(int iIndex, int iCount, ref string sValue, ref int iBytesRead)
       {
          int lRet = 0;
          iBytesRead = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          if (memoryStream == null)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_STREAM_NOT_OPEN");
          }

          try
          {
             Int64 olPosition = memoryStream.Position;
             if (iIndex != 0)
                memoryStream.Position = iIndex;

             if (textMode == PrinoniaTextMode.Binary)
             {
                BinaryReader srStreamReader = new BinaryReader(memoryStream);
                byte[] baBuf = new byte[iCount];
                iBytesRead = srStreamReader.Read(baBuf, 0, iCount);
                sValue = BitConverter.ToString(baBuf, 0, iBytesRead);
             }
             else
             {
                System.Text.Encoding textEncoding = GetSystemEncoding(encoding);
                StreamReader srStreamReader = new StreamReader(memoryStream, textEncoding, false);
                Char[] caBuf = new Char[iCount];
                int iCharsRead = srStreamReader.Read(caBuf, 0, iCount);
                sValue = new string(caBuf);
                iBytesRead = TextByteCount(memoryStream, iIndex == 0 ? olPosition : iIndex, textEncoding, caBuf, iCharsRead);
             }

             // Same repositioning as in PrinoniaFileRead: the StreamReader reads ahead, so Position is
             // rebuilt from the saved position plus the count returned, and capped at Length.
             if (iIndex == 0)
             {
                // Wenn Index = 0 ist, dann muss die aktuelle Position dazu kommen
                if ((olPosition + iBytesRead) > memoryStream.Length)
                {
                   // nicht erlaubt, setze Position auf Dateiende
                   memoryStream.Position = memoryStream.Length;
                }
                else
                {
                   memoryStream.Position = olPosition + iBytesRead;
                }
             }
             else
             {
                if ((iIndex + iBytesRead) > memoryStream.Length)
                {
                   // nicht erlaubt, setze Position auf MemStrmptrnende
                   memoryStream.Position = memoryStream.Length;
                }
                else
                {
                   memoryStream.Position = iIndex + iBytesRead;
                }
             }

             // Trims the unused '\0' slots of the char buffer in text mode. For example, "ab\0"
             // becomes "ab".
             SafeRefStr(ref sValue);
             return 0;
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ArgumentException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (IOException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (NotSupportedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }

       }

       /// <summary>
       /// Liest von der aktuellen Position bis zum Ende der Zeile.
       /// Um diese encodiert zu bekommen muss anschliessend PrinoniaDecodeString aufgerufen werden.
       /// </summary>
       public int PrinoniaMemStrmReadLine(ref string sValue, ref int iBytesRead)
       {
          int lRet = 0;
          iBytesRead = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          if (memoryStream == null)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_STREAM_NOT_OPEN");
          }


          if (textMode == PrinoniaTextMode.Binary)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NOT_IN_BINARY_MODE");
          }

          // since VB6 doesn't support unicode, we must stop on CHR(13),CHR(10),CHR(0)
          try
          {
             // Same two-pass scheme as PrinoniaFileReadLine: measure with PrinoniaStreamLineReader, rewind,
             // decode with StreamReader, then set the position from the measured delta (from
             // WideLineLength where a line end takes more than one byte).
             Int64 olPosition = memoryStream.Position;
             PrinoniaStreamLineReader LineReader = new PrinoniaStreamLineReader(memoryStream);
             LineReader.ReadLine();
             Int64 olPositionDelta = LineReader.CurrentPosition;
             memoryStream.Position = olPosition;
             StreamReader srStreamReader = new StreamReader(memoryStream, GetSystemEncoding(encoding), false);
             sValue = srStreamReader.ReadLine() ?? string.Empty;
             if (GetSystemEncoding(encoding).GetByteCount("\n") > 1)
                olPositionDelta = WideLineLength(memoryStream, olPosition, GetSystemEncoding(encoding), sValue);
             // The StreamReader buffers ahead, so the end position comes from the measured delta.
             memoryStream.Position = olPosition + olPositionDelta;

             SafeRefStr(ref sValue);
             iBytesRead = (int)olPositionDelta;

             return 0;
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ArgumentException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (IOException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (NotSupportedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }

       }

       /// <summary>
       /// Liest von der aktuellen Position bis zum Ende der Datei.
       /// Um diese encodiert zu bekommen muss anschliessend PrinoniaDecodeString aufgerufen werden.
       /// </summary>
       public int PrinoniaMemStrmReadToEnd(ref string sValue, ref int iBytesRead)
       {
          int lRet = 0;
          iBytesRead = 0;
          lRet = Impersonation();
          if (lRet != 0)
             return lRet;

          if (memoryStream == null)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_STREAM_NOT_OPEN");
          }

          try
          {
             if (textMode == PrinoniaTextMode.Binary)
             {
                BinaryReader srStreamReader = new BinaryReader(memoryStream);
                Int64 lReadLen = memoryStream.Length - memoryStream.Position;
                // The remaining length is cast to int, as in PrinoniaFileReadToEnd.
                byte[] baBuf = new byte[lReadLen];
                int iRead = srStreamReader.Read(baBuf, 0, (int)lReadLen);
                sValue = BitConverter.ToString(baBuf, 0, iRead);
             }
             else
             {
                StreamReader srStreamReader = new StreamReader(memoryStream, GetSystemEncoding(encoding), false);
                sValue = srStreamReader.ReadToEnd();
             }

             memoryStream.Position = memoryStream.Length;

             SafeRefStr(ref sValue);
             // The length counts chars after trimming at '\0', not bytes.
             iBytesRead = sValue.Length;

             return 0;
          }
          catch (ArgumentNullException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (ArgumentException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_PARAMETER");
          }
          catch (IOException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_FILE_RIGHTS");
          }
          catch (ObjectDisposedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch (NotSupportedException)
          {
             UndoImpersonation();
             return FehlerGetIDByCode("ADAFILE_NULL_POINTER");
          }
          catch
          {
             UndoImpersonation();
             throw;
          }
       }

       /// <summary>
       /// Liest von der aktuellen Position das nächste Byte.
       /// Um dieses encodiert zu bekommen muss anschliessend PrinoniaDecodeString aufgerufen werden.
       /// </summary>
       public int PrinoniaMemStrmReadNextChar(ref string sValue, ref int iBytesRead)
       {
          // One byte in binary mode or one char in text mode from the current position.
          return PrinoniaMemStrmRead(0,
                              1,
                              ref sValue,
                              ref iBytesRead);
       }

       /// <summary>
       /// Schliesst einen vorher erfolgreich geöffneten MemStrmptr.
       /// </summary>
       public int PrinoniaMemStrmClose()
       {
          if (memoryStream != null)
          {
             memoryStream.Close();
             memoryStream = null;
          }
          return 0;
       }

       public bool PrinoniaGetMemoryStream(ref System.IO.Stream sStream)
       {
          try
          {
             // Returns the live memory stream, or null.
             sStream = memoryStream;
             return true;
          }
          catch
          {
             return false;
          }
       }

       /// <summary>
       /// Platzhalter für die Anmeldung als bestimmter Windows-User, liefert immer 0.
       /// </summary>
       private int Impersonation()
       {
          int lRet = 0;
          return lRet;
       }

       private void UndoImpersonation()
       {
       }

       public System.Text.Encoding GetSystemEncoding(PrinoniaEncoding iPrinoniaFileEncoding)
       {
          switch (iPrinoniaFileEncoding)
          {
             case PrinoniaEncoding.Ascii7BitEncoding:
                return System.Text.Encoding.ASCII;
             case PrinoniaEncoding.Ascii8BitEncoding:
                // Code page 850 is used for 8-bit ASCII; the code pages come from the provider
                // registered in the static constructor.
                return System.Text.Encoding.GetEncoding(850);
             case PrinoniaEncoding.UnicodeEncoding:
                return System.Text.Encoding.Unicode;
             case PrinoniaEncoding.Utf32Encoding:
                return System.Text.Encoding.UTF32;
             case PrinoniaEncoding.Utf8Encoding:
                return System.Text.Encoding.UTF8;
             case PrinoniaEncoding.AnsiEncoding:
                return System.Text.Encoding.GetEncoding(1252);
             case PrinoniaEncoding.Iso88591Encoding:
                return System.Text.Encoding.GetEncoding(28591);
             case PrinoniaEncoding.Iso885915Encoding:
                return System.Text.Encoding.GetEncoding(28605);
             case PrinoniaEncoding.UserDefinedCodePage:
                // Uses the code page from PrinoniaSetUserDefinedEncoding. Before that call the code
                // page is 0.
                return System.Text.Encoding.GetEncoding(userDefinedCodePage);
             default:
                // Unknown numbers fall back to Encoding.Default, which is UTF-8 on .NET 8.
                return System.Text.Encoding.Default;
          }
       }

       private FileMode _GetSystemFileMode(PrinoniaFileMode iPrinoniaFileMode)
       {
          switch (iPrinoniaFileMode)
          {
             case PrinoniaFileMode.Append:
                return FileMode.Append;
             case PrinoniaFileMode.Create:
                return FileMode.Create;
             case PrinoniaFileMode.CreateNew:
                return FileMode.CreateNew;
             case PrinoniaFileMode.Open:
                return FileMode.Open;
             case PrinoniaFileMode.OpenOrCreate:
                return FileMode.OpenOrCreate;
             case PrinoniaFileMode.Truncate:
                return FileMode.Truncate;
             default:
                // Unknown modes fall back to OpenOrCreate, so a bad number can create a file.
                return FileMode.OpenOrCreate;
          }
       }

       private FileAccess _GetSystemFileAccess(PrinoniaFileAccess iPrinoniaFileAccess)
       {
          switch (iPrinoniaFileAccess)
          {
             case PrinoniaFileAccess.Read:
                return FileAccess.Read;
             case PrinoniaFileAccess.ReadWrite:
                return FileAccess.ReadWrite;
             case PrinoniaFileAccess.Write:
                return FileAccess.Write;
             default:
                // Unknown access values fall back to Read.
                return FileAccess.Read;
          }
       }

       private SeekOrigin _GetSystemSeekOrgin(PrinoniaSeekOrgin iPrinoniaSeekOrgin)
       {
          switch (iPrinoniaSeekOrgin)
          {
             case PrinoniaSeekOrgin.Begin:
                return SeekOrigin.Begin;
             case PrinoniaSeekOrgin.Current:
                return SeekOrigin.Current;
             case PrinoniaSeekOrgin.End:
                return SeekOrigin.End;
             default:
                // Unknown origins fall back to Current.
                return SeekOrigin.Current;
          }
       }

       #region "Hilfsfunktionen"

       private void FehlerListeInit()
       {
          // wenn EintragsCount = 0, dann Liste aufbauen
          if (fehlerListe.Count == 0)
          {
             fehlerListe.Add(new FehlerEintrag(80102, "ADAFILE_NOT_INIT", "ADAFILE ist nicht initialisiert."));
             fehlerListe.Add(new FehlerEintrag(80129, "ADAFILE_NO_DATA", "Keine Daten gefunden."));
             fehlerListe.Add(new FehlerEintrag(80136, "ADAFILE_NULL_POINTER", "Unerlaubter NULL-Pointer."));
             fehlerListe.Add(new FehlerEintrag(80140, "ADAFILE_FUNCTION_NOT_SUPPORTED", "Funktion oder Typ nicht unterstützt."));
             fehlerListe.Add(new FehlerEintrag(80141, "ADAFILE_LOGIN", "Ungültiger Benutzername und/oder ungültiges Passwort"));
             fehlerListe.Add(new FehlerEintrag(80200, "ADAFILE_FILE_NOT_OPEN", "Die Datei ist nicht geöffnet."));
             fehlerListe.Add(new FehlerEintrag(80201, "ADAFILE_FILE_EXISTS", "Die Datei ist existiert bereits."));
             fehlerListe.Add(new FehlerEintrag(80202, "ADAFILE_ANOTHER_FILE_OPEN", "Eine andere Datei ist noch offen."));
             fehlerListe.Add(new FehlerEintrag(80300, "ADAFILE_STREAM_NOT_OPEN", "Der Datenstrom ist nicht geöffnet."));
             fehlerListe.Add(new FehlerEintrag(80302, "ADAFILE_ANOTHER_STREAM_OPEN", "Eine anderer Datenstrom ist noch offen."));
             fehlerListe.Add(new FehlerEintrag(80800, "ADAFILE_SOURCEFILE_NOT_EXISTS", "Die Quelldatei kann nicht gefunden werden."));
             fehlerListe.Add(new FehlerEintrag(80894, "ADAFILE_NOT_IN_BINARY_MODE", "Diese Funktion geht nicht in Binary-Mode."));
             fehlerListe.Add(new FehlerEintrag(80895, "ADAFILE_OUT_OF_MEMORY", "Der Speicher reicht nicht aus."));
             fehlerListe.Add(new FehlerEintrag(80896, "ADAFILE_PATH_NOT_FOUND", "Der Pfad konnte nicht gefunden werden."));
             fehlerListe.Add(new FehlerEintrag(80897, "ADAFILE_PARAMETER", "Ungültiger Parameterwert"));
             fehlerListe.Add(new FehlerEintrag(80898, "ADAFILE_PATH_TO_LONG", "Der Pfad ist zu lang."));
             fehlerListe.Add(new FehlerEintrag(80899, "ADAFILE_FILE_RIGHTS", "Die Zugriffsrechte auf die Datei erlauben es nicht."));
          }
       }

       private int FehlerGetIDByCode(string pFehlerCode)
       {
          // When the code is missing, Find returns the default entry, and the number is 0. This is
          // the same value as success.
          return fehlerListe.Find(delegate(FehlerEintrag searchItem) { return searchItem.FehlerCode == pFehlerCode; }).FehlerNr;
       }

       public string FehlerGetTextById(int pFehlerNr)
       {
          // Unknown numbers yield null text.
          return fehlerListe.Find(delegate(FehlerEintrag searchItem) { return searchItem.FehlerNr == pFehlerNr; }).FehlerText;
       }

       #endregion

       #endregion

       //*********************
       // Protected methods
       //*********************
       #region "D-Tor"
       protected virtual void Dispose(bool disposing)
       {
          // Check to see if Dispose has already been called. 
          if (!this.isDisposed)
          {
             // If disposing equals true, dispose all managed 
             // and unmanaged resources. 
             if (disposing)
             {
                // close all file and memory handles
                PrinoniaFileCleanup();
             }

             // Note disposing has been done.
             isDisposed = true;
          }
       }

       // Implement IDisposable.
       // Do not make this method virtual.
       // A derived class should not be able to override this method.
       public void Dispose()
       {
          // Dispose runs the cleanup, so the streams close and the file table empties; the error
          // list stays. Further calls do nothing because of isDisposed.
          Dispose(true);
          // Take yourself off the Finalization queue 
          // to prevent finalization code for this object
          // from executing a second time.
          GC.SuppressFinalize(this);
       }
       #endregion
    }
}
