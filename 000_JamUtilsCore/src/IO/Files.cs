using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace Jam.IO
{
    /// <summary>
    /// File helpers: text files, shell execution, path cleaning and deleting.
    /// </summary>
    public static class Files
    {
        /// <summary>
        /// Writes text to a file, either replacing it or appending to it.
        /// </summary>
        /// <param name="pText">The text to write.</param>
        /// <param name="pFileName">The file.</param>
        /// <param name="pOverwrite">True to replace an existing file.</param>
        /// <param name="pAppend">True to append to an existing file (no second byte order mark is written).</param>
        /// <param name="pEncoding">The encoding; UTF-8 when null.</param>
        public static void SaveToTxtFile(string pText, string pFileName, bool pOverwrite, bool pAppend, Encoding pEncoding = null)
        {
            Encoding lEncoding = pEncoding ?? Encoding.UTF8;
            string lDirectory = Path.GetDirectoryName(Path.GetFullPath(pFileName));

            if (!String.IsNullOrEmpty(lDirectory) && !Directory.Exists(lDirectory))
                Directory.CreateDirectory(lDirectory);

            if (pAppend)
            {
                // A StreamWriter that starts behind existing content writes no preamble.
                File.AppendAllText(pFileName, pText ?? String.Empty, lEncoding);
            }
            else
            {
                if (!pOverwrite && File.Exists(pFileName))
                    throw new IOException(String.Format("The file '{0}' already exists.", pFileName));

                File.WriteAllText(pFileName, pText ?? String.Empty, lEncoding);
            }
        }

        /// <summary>
        /// Reads a whole text file; the encoding is taken from its byte order mark (UTF-8 without one).
        /// </summary>
        /// <param name="pFileName">The file.</param>
        /// <returns>The text of the file.</returns>
        public static string ReadFromTxtFile(string pFileName)
        {
            using (StreamReader lReader = new StreamReader(pFileName, Encoding.UTF8, true))
            {
                return lReader.ReadToEnd();
            }
        }

        /// <summary>
        /// Starts a program, or opens a file or address with its handler, using the given shell verb.
        /// </summary>
        /// <param name="pVerb">The shell verb, e.g. "open".</param>
        /// <param name="pTarget">The program, file or address.</param>
        /// <param name="pThrowOnError">True to let a failure through (a <see cref="System.ComponentModel.Win32Exception"/> when no handler exists); false to ignore it.</param>
        public static void Exec(string pVerb, string pTarget, bool pThrowOnError)
        {
            try
            {
                ProcessStartInfo lStartInfo = new ProcessStartInfo(pTarget) { UseShellExecute = true, Verb = pVerb ?? String.Empty };

                using (Process.Start(lStartInfo))
                {
                }
            }
            catch (Exception)
            {
                if (pThrowOnError)
                    throw;
            }
        }

        /// <summary>
        /// Starts a program, or opens a file with its handler; failures are let through.
        /// </summary>
        /// <param name="pFile">The program or file.</param>
        public static void Exec(string pFile)
        {
            Exec("open", pFile, true);
        }

        /// <summary>
        /// Opens an address in the browser.
        /// </summary>
        /// <param name="pUrl">The address.</param>
        public static void ExecUrl(string pUrl)
        {
            Exec("open", pUrl, true);
        }

        /// <summary>
        /// Cleans a path: trims blanks and quotes, drops characters not allowed in paths and
        /// makes it absolute. Returns an empty string when no usable path remains.
        /// </summary>
        /// <param name="pRawPath">The path as entered.</param>
        /// <returns>The cleaned path, or an empty string.</returns>
        public static string MakePathValid(string pRawPath)
        {
            if (pRawPath == null)
                return String.Empty;

            char[] lInvalid = Path.GetInvalidPathChars();
            string lPath = new string(pRawPath.Trim().Trim('"').Where(c => !lInvalid.Contains(c)).ToArray()).Trim();

            if (lPath.Length == 0)
                return String.Empty;

            try
            {
                return Path.GetFullPath(lPath);
            }
            catch (Exception lException) when (lException is ArgumentException || lException is NotSupportedException || lException is PathTooLongException || lException is System.Security.SecurityException)
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Deletes a file, clearing a read-only flag first. A missing file is not an error; any
        /// other failure is thrown.
        /// </summary>
        /// <param name="pFile">The file.</param>
        public static void DeleteEx(string pFile)
        {
            if (!File.Exists(pFile))
                return;

            FileAttributes lAttributes = File.GetAttributes(pFile);
            if ((lAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                File.SetAttributes(pFile, lAttributes & ~FileAttributes.ReadOnly);

            File.Delete(pFile);
        }
    }
}
