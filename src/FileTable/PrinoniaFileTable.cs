using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Cysaria.Tasman.Api.FileTable;

public class PrinoniaFileTable : IDisposable
{
    private bool isDisposed;
    //--- Defines
    private bool isInit;
    #region     Struct

    /// <summary>
    /// PRINONIAFileTable Struct
    /// </summary>
    private struct FileTableEintrag
    {
        /// <summary>
        /// FileNr
        /// </summary>
        public readonly int FileNr;

        /// <summary>
        /// Filepath
        /// </summary>
        public readonly string FilePath;

        /// <summary>
        /// FileIsAFile
        /// </summary>
        public readonly int FileIsAFile;

        /// <summary>
        /// FileName
        /// </summary>
        public readonly string FileName;

        /// <summary>
        /// FileSize
        /// </summary>
        public readonly long FileSize;

        /// <summary>
        /// FileLastAccess
        /// </summary>
        public readonly DateTime FileLastAccess;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileNr"></param>
        /// <param name="filePath"></param>
        /// <param name="fileIsAFile"></param>
        /// <param name="fileName"></param>
        /// <param name="fileSize"></param>
        /// <param name="fileLastAccess"></param>
        public FileTableEintrag(int fileNr, string filePath, int fileIsAFile, string fileName, long fileSize,
            DateTime fileLastAccess)
        {
            FileNr = fileNr;
            // The path is stored with backslashes and upper-cased with invariant rules, so later
            // comparisons with it do not depend on case or slash direction. The name keeps its
            // case.
            FilePath = filePath.Replace('/', '\\').ToUpper(CultureInfo.InvariantCulture);
            FileName = fileName.Replace('/', '\\');
            FileIsAFile = fileIsAFile;
            FileSize = fileSize;
            FileLastAccess = fileLastAccess;
        }
    }

    /// <summary>
    /// Maps a numeric error id to a symbolic code and a German message; the list is filled once by
    /// FehlerListeInit.
    /// </summary>
    private struct FehlerEintrag
    {
        /// <summary>
        /// FehlerNr
        /// </summary>
        public readonly int FehlerNr;

        /// <summary>
        /// FehlerCode
        /// </summary>
        public readonly string FehlerCode;

        /// <summary>
        /// FehlerText
        /// </summary>
        public readonly string FehlerText;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fehlerNr"></param>
        /// <param name="fehlerCode"></param>
        /// <param name="fehlerText"></param>
        public FehlerEintrag(int fehlerNr, string fehlerCode, string fehlerText)
        {
            FehlerNr = fehlerNr;
            FehlerCode = fehlerCode;
            FehlerText = fehlerText;
        }
    }

    #endregion Structure

    /// <summary>
    /// List with FileTableEntries
    /// </summary>
    private readonly List<FileTableEintrag> fileTable = new();

    /// <summary>
    /// List with Error Entries
    /// </summary>
    private readonly List<FehlerEintrag> fehlerListe = new();

    #region     Constructor/Destructor

    /// <summary>
    /// PrinoniaFileTable Constructor
    /// </summary>
    public PrinoniaFileTable()
    {
        // The error list is filled here already, so lookups work even before PrinoniaFileTableInit
        // is called.
        FehlerListeInit();
    }

    /// <summary>
    ///Destructor
    /// </summary>
    ~PrinoniaFileTable()
    {
        Dispose(false);
    }

    #endregion

    /// <summary>
    /// dades_PrinoniaFileTable_Init
    /// </summary>
    /// <returns></returns>
    public int PrinoniaFileTableInit()
    {
        // Init only takes effect once; repeated calls keep the current table and still return 0.
        if (!isInit)
        {
            // FehlerListeInit returns early when the list is not empty. The constructor has filled
            // it and Cleanup keeps it, so this adds nothing.
            FehlerListeInit();
            isInit = true;
        }

        return 0;
    }

    /// <summary>
    /// dades_PrinoniaFileTable_Cleanup
    /// </summary>
    public void PrinoniaFileTableCleanup()
    {
        // The error list stays, so errors after the cleanup keep their numbers.
        isInit = false;
        fileTable.Clear();
    }

    //**************************************************************
    //**                                                          **
    //** Name        : adadtm_SpecialFolder            **
    //**                                                          **
    //** Funktion    : Submit the given directory			  		 **
    //**               If SpecialFolder is valid.             	 **
    //**                                                          **
    //** Aufruf      : SpecialFolder= Environment.SpecialFolder    **
    //**                     (Output)                             **
    //**                                                          **
    //** Parameter   : SpecialFolderEnum= Special Folder          **
    //**                                                          **
    //** Rückgabe    : return is a string with the                **
    //**               special folder-location						 **
    //**                                                          **
    //**************************************************************
    /// <summary>
    /// dades_PrinoniaFileTable_SpecialFolder
    /// </summary>
    /// <param name="pSpecialFolderEnum"></param>
    /// <returns></returns>
    public string PrinoniaFileTableSpecialFolder(
        string pSpecialFolderEnum
    )

    {
        var specialFolder = string.Empty;

        // Each test compares the upper-cased input with one known folder and, on a match, returns
        // the folder's real casing. Later matches overwrite earlier ones, and an input that
        // matches nothing gives an empty string. A null input throws NullReferenceException.
        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                .ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        }

        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                .ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        }

        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles)
                .ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
        }

        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.Cookies).ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Cookies);
        }

        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.Desktop).ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        }

        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)
                .ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        }

        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.Favorites).ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Favorites);
        }

        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.History).ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.History);
        }

        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.InternetCache).ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.InternetCache);
        }

        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                .ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        }

        // For a folder with no path on this system GetFolderPath returns an empty string, so an
        // empty input can match here and be returned unchanged.
        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.MyComputer).ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
        }

        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.MyMusic).ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
        }

        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.MyPictures).ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        }

        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles).ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        }

        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.Programs).ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Programs);
        }

        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.Recent).ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Recent);
        }

        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.SendTo).ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.SendTo);
        }

        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.StartMenu).ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
        }

        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.Startup).ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
        }

        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.System).ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.System);
        }

        if (pSpecialFolderEnum.ToUpper(CultureInfo.CurrentCulture) ==
            Environment.GetFolderPath(Environment.SpecialFolder.Templates).ToUpper(CultureInfo.CurrentCulture))
        {
            specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Templates);
        }

        return specialFolder;
    }

    //**************************************************************
    //**                                                          **
    //** Name        : dades_PrinoniaFileTable_Table                    **
    //**                                                          **
    //** Funktion    : Submit the given directory			  **
    //**               with all underlying subdirectories.     **
    //**               into a memory table                        **
    //**                                                          **
    //** Aufruf      : err = dades_PrinoniaFileTable_Table             **
    //**                     (Input)                              **
    //**                                                          **
    //** Parameter   : Path= Path 							  **
    //**               UseUtc= "true· or "false"	              **
    //**               NrOfFiles= Nr of logged files (Output)       **
    //**                                                          **
    //** Rückgabe    : ERR = 0         ok                         **
    //**               ERR = Err-Number                           **
    //**                                                          **
    //**************************************************************
    /// <summary>
    /// dades_PrinoniaFileTable_Table
    /// </summary>
    /// <param name="pPath"></param>
    /// <param name="pUseUtc"></param>
    /// <param name="pCount"></param>
    /// <returns></returns>
    public int PrinoniaFileTableTable(string pPath, int pUseUtc, ref int pCount)
    {
        // Success is reported as 0; error numbers come from fehlerListe.
        const int err = 0;
        // Unlike the entry lookup, this call initialises on demand instead of failing.
        if (!isInit)
        {
            PrinoniaFileTableInit();
        }

        // The output count is reset before any work so an exception path leaves it at 0. Numbers
        // go on from the entries already stored, so they stay unique until Cleanup.
        pCount = 0;
        var fileTableCounter = fileTable.Count;

        try
        {
            var directoryInfo = new DirectoryInfo(pPath);
            var subDirectories = directoryInfo.GetDirectories();

            foreach (var subDirectory in subDirectories)
            {
                fileTableCounter++;
                if (pUseUtc == 0)
                {
                    // Folder entries record the listed parent's creation time, not the subfolder's
                    // own time, and size 0 with IsAFile 0.
                    fileTable.Add(new FileTableEintrag(fileTableCounter, directoryInfo.FullName, 0, subDirectory.Name, 0,
                        directoryInfo.CreationTime));
                }
                else
                {
                    fileTable.Add(new FileTableEintrag(fileTableCounter, directoryInfo.FullName, 0, subDirectory.Name, 0,
                        directoryInfo.CreationTimeUtc));
                }
            }

            // Subfolders are numbered first and files after them, so for 2 subfolders and 3 files
            // the folders of an empty table get 1 and 2 and the files get 3 to 5.
            var files = directoryInfo.GetFiles();

            foreach (var file in files)
            {
                fileTableCounter++;
                if (pUseUtc == 0)
                {
                    // For files the stored date is the last write time, even though the field is
                    // named for last access.
                    fileTable.Add(new FileTableEintrag(fileTableCounter, directoryInfo.FullName, 1, file.Name,
                        file.Length,
                        file.LastWriteTime));
                }
                else
                {
                    fileTable.Add(new FileTableEintrag(fileTableCounter, directoryInfo.FullName, 1, file.Name,
                        file.Length,
                        file.LastWriteTimeUtc));
                }
            }

            // The count is the total size of fileTable, including entries left over from earlier
            // calls, not just those added now.
            PrinoniaCountFiles(ref pCount);
            return err;
        }
        catch (ArgumentNullException)
        {
            return FehlerGetIDByCode("PrinoniaFileTable_NULL_POINTER");
        }
        catch (ObjectDisposedException)
        {
            return FehlerGetIDByCode("PrinoniaFileTable_NULL_POINTER");
        }
        catch (ArgumentException)
        {
            return FehlerGetIDByCode("PrinoniaFileTable_NULL_POINTER");
        }
        catch (DirectoryNotFoundException)
        {
            return FehlerGetIDByCode("PrinoniaFileTable_NO_DATA");
        }
        catch (PathTooLongException)
        {
            return FehlerGetIDByCode("PrinoniaFileTable_PATH_TO_LONG");
        }
        catch (UnauthorizedAccessException)
        {
            return FehlerGetIDByCode("PrinoniaFileTable_FILE_RIGHTS");
        }
        catch (System.Security.SecurityException)
        {
            return FehlerGetIDByCode("PrinoniaFileTable_FILE_RIGHTS");
        }
    }

    //**************************************************************
    //** Name        : dades_PrinoniaFileTable_Enry                     **
    //** Funktion    : Returns count and datas of directory or     **
    //**               with all underlying subdirectories         **
    //**                                                          **
    //** Aufruf      : err = dades_FileTable_Enry                **
    //**                     (Input)                              **
    //**                                                          **
    //** Parameter   : count   = Nr of file-entries (Input)          **
    //**               path    = Complete Path of file	(Output)	**
    //**               isAFile = 1=File;0=Directory (Output)      **
    //**               name    = FileName (Output)			    **
    //**               size    = Filesize (Output)                **
    //** Rückgabe    : ERR = 0         ok                         **
    //**               ERR = Err-Number                           **
    //**                                                          **
    //**************************************************************
    /// <summary>
    /// dades_PrinoniaFileTable_Enry
    /// </summary>
    /// <param name="pFileNr"></param>
    /// <param name="pPath"></param>
    /// <param name="pIsAFile"></param>
    /// <param name="pName"></param>
    /// <param name="pSize"></param>
    public int PrinoniaFileTableTableEntry(
        int pFileNr,
        ref string pPath,
        ref int pIsAFile,
        ref string pName,
        ref int pSize,
        ref string pLastAccess
    )
    {
        // Outputs are reset first so a caller never sees values left over from an earlier lookup
        // on the error path.
        pPath = "";
        pIsAFile = 0;
        pName = "";
        pSize = 0;

        if (!isInit)
        {
            return FehlerGetIDByCode("PrinoniaFileTable_NOT_INIT");
        }

        // An unknown number gives the no-data error. Numbers start at 1, so 0 never matches a
        // filled entry.
        if (!fileTable.Exists(fe => fe.FileNr == pFileNr))
        {
            return FehlerGetIDByCode("PrinoniaFileTable_NO_DATA");
        }

        var entry = fileTable.Find(fe => fe.FileNr == pFileNr);
        pPath = entry.FilePath;
        pIsAFile = entry.FileIsAFile;
        pName = entry.FileName;
        // FileSize is a long; the cast keeps only the low 32 bits, so a file of 3,000,000,000
        // bytes comes back as -1,294,967,296.
        pSize = (int)entry.FileSize;
        // pLastAccess is only set here, not with the other outputs at the top, so on the
        // not-initialised path the caller's value is left as it was. ToString uses the current
        // culture, so the text format depends on the machine's settings.
        pLastAccess = entry.FileLastAccess.ToString();

        return 0;
    }

    //**************************************************************
    //** Name        : dades_PrinoniaFileTable_CountFiles               **
    //** Funktion    : Returns count of FileTable				  **
    //**                                                          **
    //** Aufruf      : err = dades_PrinoniaFileTable_CountFiles	      **
    //**                     (Input)                              **
    //**                                                          **
    //** Parameter   : count   = Nr of entries	(Output)          **
    //** Rückgabe    : 										  **
    //**                                                          **
    //**************************************************************
    /// <summary>
    /// dades_PrinoniaFileTable_CountFiles
    /// </summary>
    /// <param name="pCount"></param>
    public void PrinoniaCountFiles(ref int pCount)
    {
        // Counts folders and files together.
        pCount = fileTable.Count;
    }

    public string PrinoniaGetFileNameById(int pFileNr)
    {
        // Suche den Eintrag der Datei in der FileTable anhand der angegebenen FileNr.
        var fileEntry = fileTable.Find(fe => fe.FileNr == pFileNr);

        // Gib den Dateinamen zurück.
        return fileEntry.FileName;
    }

    /// <summary>
    /// InitError
    /// </summary>
    private void FehlerListeInit()
    {
        // Guards against filling the list twice, since both the constructor and Init call this.
        if (fehlerListe.Count != 0) return;
        
        fehlerListe.Add(new FehlerEintrag(80102, "PrinoniaFileTable_NOT_INIT", "PrinoniaFileTable ist nicht initialisiert."));
        fehlerListe.Add(new FehlerEintrag(80129, "PrinoniaFileTable_NO_DATA", "Keine Daten gefunden."));
        fehlerListe.Add(new FehlerEintrag(80136, "PrinoniaFileTable_NULL_POINTER", "Unerlaubter NULL-Pointer."));
        fehlerListe.Add(new FehlerEintrag(80140, "PrinoniaFileTable_FUNCTION_NOT_SUPPORTED",
            "Funktion oder Typ nicht unterstützt."));
        fehlerListe.Add(new FehlerEintrag(80141, "PrinoniaFileTable_LOGIN",
            "Ungültiger Benutzername und/oder ungültiges Passwort"));
        fehlerListe.Add(new FehlerEintrag(80898, "PrinoniaFileTable_PATH_TO_LONG", "Der Pfad ist zu lang."));
        fehlerListe.Add(new FehlerEintrag(80899, "PrinoniaFileTable_FILE_RIGHTS",
            "Die Zugriffsrechte auf die Datei erlauben es nicht."));
    }

    /// <summary>
    /// dades_PrinoniaFileTable_FehlerGetIDByCode
    /// </summary>
    /// <param name="pFehlerCode"></param>
    /// <returns></returns>
    private int FehlerGetIDByCode(string pFehlerCode)
    {
        // Find returns a default entry for an unknown code, so this yields 0, the same value the
        // callers use for success. Cleanup keeps the list, so the codes keep their numbers.
        return fehlerListe.Find(fe => fe.FehlerCode == pFehlerCode).FehlerNr;
    }

    /// <summary>
    /// dades_PrinoniaFileTable_FehlerGetTextById
    /// </summary>
    /// <param name="pFehlerNr"></param>
    /// <returns></returns>
    public string FehlerGetTextByID(int pFehlerNr)
    {
        // An unknown number gives a default entry whose FehlerText is null.
        return fehlerListe.Find(fe => fe.FehlerNr == pFehlerNr).FehlerText;
    }


    #region Dispose

    /// <summary>
    /// PRINONIAFileTable Dispose 
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        // Makes Dispose idempotent; a second call, or the finalizer after a Dispose, does nothing.
        if (isDisposed) return;
        
        // From the finalizer only the flag is set; the lists are managed objects and are left to
        // the garbage collector.
        if (disposing)
        {
            PrinoniaFileTableCleanup();
        }

        isDisposed = true;
    }

    /// <summary>
    /// PRINONIAFileTable Dispose
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        // After explicit disposal the finalizer has nothing left to do, so it is suppressed.
        GC.SuppressFinalize(this);
    }

    #endregion
}
