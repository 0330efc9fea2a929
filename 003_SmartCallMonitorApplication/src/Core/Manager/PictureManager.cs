/*
 * Stores contact pictures under the settings folder, in separate Local and Outlook subfolders, as
 * scaled copies with MD5-derived file names. The copy methods create the folders, take a fresh
 * name from GetHashFileName, scale the image to fit 70 by 140 and save it. Empty or missing
 * sources fall back to the default picture path. Files no longer needed are recorded in a
 * persisted list through AddUnusedPicture and removed later by DeleteUnusedPictures, which keeps
 * only the entries it failed to delete; the list lives in SavedPictures.Default and is saved after
 * each change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using Jam.ExtensionMethods;
using Jam.IO;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.Models.ContactData;

namespace SmartCallMonitorApplication.Core.Manager
{
    public static class PictureManager
    {
        private const string cOutlookPicturePathSuffix = @"ContactImages\Outlook";
        private const string cContactPicturePathSuffix = @"ContactImages\Local";

        /// <summary>
        /// Each read generates a new file name, so read it once and keep the result.
        /// </summary>
        public static string NewOutlookFilePath
        {
            get
            {
                return Path.Combine(SettingsHelper.SettingsPath, cOutlookPicturePathSuffix, GetHashFileName());
            }
        }

        public static string NewLocalFilePath
        {
            get
            {
                return Path.Combine(SettingsHelper.SettingsPath, cContactPicturePathSuffix, GetHashFileName());
            }
        }

        /// <summary>
        /// Only the Outlook folder is created here, and GetHashFileName checks for name clashes
        /// against this folder.
        /// </summary>
        public static string ImageFileFolderPath
        {
            get
            {
                string fPath = Path.Combine(SettingsHelper.SettingsPath, cOutlookPicturePathSuffix);

                if (!Directory.Exists(fPath))
                {
                    Directory.CreateDirectory(fPath);
                }

                return fPath;
            }
        }

        /// <summary>
        /// The first time the list is found null, an empty one is created and saved, so callers
        /// never receive null.
        /// </summary>
        public static UnusedPicturesList UnusedPictures
        {
            get
            {
                if (SavedPictures.Default.UnusedPictureEntries == null)
                {
                    SavedPictures.Default.UnusedPictureEntries = new UnusedPicturesList();
                    SavedPictures.Default.Save();
                }

                return SavedPictures.Default.UnusedPictureEntries;
            }
        }

        /// <summary>
        /// Duplicate names and the bundled default picture are skipped, so the default image is
        /// never queued for deletion.
        /// </summary>
        public static void AddUnusedPicture(string pFileName)
        {
            if (!UnusedPictures.Contains(pFileName) && !pFileName.Contains(@"Resources\DefaultContactPicture\profile_defaultpic.png"))
            {
                UnusedPictures.Add(pFileName);
                SavedPictures.Default.Save();
            }
        }

        public static void DeleteUnusedPictures()
        {
            DebugHelper.WriteLine("Deleting unused pictures...");
            int count = 0;
            List<string> failedToDelete = new List<string>();
            // Blank entries are skipped and not counted, but since they never reach failedToDelete
            // they are dropped from the list below.
            UnusedPictures.ForEach(pic =>
            {
                if (string.IsNullOrWhiteSpace(pic))
                {
                    return;
                }

                try
                {
                    Files.DeleteEx(pic);
                    count++;
                }
                catch (Exception ex)
                {
                    DebugHelper.WriteLine(ex);
                    failedToDelete.Add(pic);
                }
            });

            if (failedToDelete.IsEmpty())
            {
                // Delete all pictures if deleting was completely successful
                UnusedPictures.Clear();
            }
            else
            {
                // don't delete failedPictures (these get deleted next time the program is running)
                for (int i = UnusedPictures.Count - 1; i >= 0; i--)
                {
                    // Walking backwards keeps RemoveAt from shifting entries not yet checked, and
                    // only the paths that failed remain for a later run.
                    if (!failedToDelete.Contains(UnusedPictures[i]))
                    {
                        UnusedPictures.RemoveAt(i);
                    }
                }
            }

            // The list is persisted once, whether or not any deletion failed.
            SavedPictures.Default.Save();
            DebugHelper.WriteLine(string.Format("Deleted {0} pictures", count));
        }

        /// <summary>
        /// Hashes the current time to the millisecond and hex-encodes the 16 MD5 bytes into a
        /// 32-character name ending in .jpg. If that name already exists in the Outlook folder, the
        /// loop hashes the time again until it gives a name not yet taken.
        /// </summary>
        public static string GetHashFileName()
        {
            IEnumerable<string> pictureFiles = new DirectoryInfo(ImageFileFolderPath).GetFiles().Select(fileInfo => fileInfo.Name);

            StringBuilder fFilePathSB = new StringBuilder();

            // Make sure file is unique
            do
            {
                // Create filename from hash
                fFilePathSB.Clear();

                byte[] fBytesHash = System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.Default.GetBytes(DateTime.Now.ToString("dd.MM.yyyy hh:mm:ss.fff")));
                foreach (byte b in fBytesHash)
                {
                    fFilePathSB.Append(b.ToString("x2"));
                }

                fFilePathSB.Append(".jpg");
            } while (pictureFiles.Contains(fFilePathSB.ToString()));

            return fFilePathSB.ToString();
        }

        /// <summary>
        /// Returns the default picture path for an empty path, for the bundled default picture or
        /// for a missing file, and otherwise the path of the scaled copy in the Local folder.
        /// </summary>
        public static string CopyLocalContactPicture(string pFilePath)
        {
            if (pFilePath.IsNullOrEmpty())
            {
                return Picture.cDefaultPicPath;
            }

            if (pFilePath.Contains(@"Resources\DefaultContactPicture\profile_defaultpic.png"))
            {
                return Picture.cDefaultPicPath;
            }

            CreateImageFoldersWithCheck();

            string fFilePath = NewLocalFilePath;

            // Copy image to new folder
            try
            {
                if (!File.Exists(pFilePath))
                {
                    return Picture.cDefaultPicPath;
                }

                // An exception while loading, scaling or saving is only logged, and the new path
                // is still returned.
                ScaleImage(pFilePath).Save(fFilePath);
            }
            catch (Exception ex)
            {
                DebugHelper.WriteLine(ex);
            }

            return fFilePath;
        }

        public static string CopyOutlookContactPicture(Image pImage)
        {
            // Create folder
            string fFilePath = NewOutlookFilePath;
            CreateImageFoldersWithCheck();

            try
            {
                // The copy is saved explicitly as JPEG; as with local copies, a failure is only
                // logged and the path is returned anyway.
                ScaleImage(pImage).Save(fFilePath, ImageFormat.Jpeg);
            }
            catch (Exception ex)
            {
                DebugHelper.WriteLine(ex);
            }

            return fFilePath;
        }

        /// <summary>
        /// Creates both the Local and Outlook folders when they are missing, so the later Save
        /// calls have a target directory.
        /// </summary>
        public static void CreateImageFoldersWithCheck()
        {
            string[] folderPaths = GetFolderPaths();
            for (int i = 0; i < folderPaths.Length; i++)
            {
                string folderPath = folderPaths[i];
                string fPathFolders = Path.Combine(SettingsHelper.SettingsPath, folderPath);

                if (!Directory.Exists(fPathFolders))
                {
                    Directory.CreateDirectory(fPathFolders);
                }
            }
        }

        /// <summary>
        /// Encodes both images as JPEG into one reused stream and compares the resulting byte
        /// arrays.
        /// </summary>
        public static bool CompareImages(Image pImage1, Image pImage2)
        {
            using (MemoryStream fMS = new MemoryStream())
            {
                pImage1.Save(fMS, ImageFormat.Jpeg);
                byte[] fByteImage1 = fMS.ToArray();
                fMS.Position = 0;

                pImage2.Save(fMS, ImageFormat.Jpeg);
                byte[] fByteImage2 = fMS.ToArray();

                fMS.Close();

                return fByteImage1.SequenceEqual(fByteImage2);
            }
        }

        private static Bitmap ScaleImage(string pFilePath)
        {
            return ScaleImage(Image.FromFile(pFilePath));
        }

        /// <summary>
        /// Uses the smaller of the two ratios, so the result fits both limits and keeps its aspect
        /// ratio. For example, 100x100 gives ratios 0.7 and 1.4, hence 70x70, and 200x400 gives
        /// 0.35 for both, hence 70x140. Smaller images are enlarged, so 35x35 becomes 70x70.
        /// </summary>
        public static Bitmap ScaleImage(Image pImage)
        {
            // scale image to fit into 70 x 140 (width x height)
            int fOriginalHeight = pImage.Height;
            int fOriginalWidth = pImage.Width;

            float fWidthRatio = 70f / fOriginalWidth;
            float fHeightRatio = 140f / fOriginalHeight;

            float fScaleRatio = Math.Min(fWidthRatio, fHeightRatio);

            // The int casts truncate, so a scaled width of 23.7 becomes 23.
            int fWidth = (int)(fScaleRatio * fOriginalWidth);
            int fHeight = (int)(fScaleRatio * fOriginalHeight);

            Bitmap fResizedImage = new Bitmap(fWidth, fHeight);
            using (Graphics fGraphics = Graphics.FromImage(fResizedImage))
            {
                fGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                fGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                fGraphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                fGraphics.DrawImage(pImage, new Rectangle(0, 0, fWidth, fHeight));

                // Only the Graphics object is disposed here, and the caller owns the returned
                // bitmap.
                return fResizedImage;
            }
        }

        private static string[] GetFolderPaths()
        {
            return new[] { cContactPicturePathSuffix, cOutlookPicturePathSuffix };
        }
    }
}
