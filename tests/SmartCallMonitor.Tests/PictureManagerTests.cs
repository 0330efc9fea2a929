/*
 * Tests contact-picture handling in PictureManager. The queue of unused pictures is kept in the
 * SavedPictures settings store. The constructor clears that queue and saves it, so no test sees
 * pictures queued by another test. Tests reload the store before reading the queue, so they check
 * what was persisted and not what is held in memory. NewImageFile writes solid PNGs of a chosen
 * size into a per-test folder. RepositoryWithContactPicture saves one contact with a stored
 * picture copy and returns a new repository that loads it back, as a later run would.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Models.ContactData;
using Xunit;

namespace SmartCallMonitor.Tests
{
    /// <summary>
    /// Contact picture housekeeping: a contact's picture is stored as a scaled copy in the settings
    /// folder, a replaced copy is queued as unused, and queued pictures are deleted at the next start
    /// or exit.
    /// </summary>
    public class PictureManagerTests : IDisposable
    {
        #region Fields

        private readonly string m_Folder;

        #endregion

        #region Set-up

        public PictureManagerTests()
        {
            ProgramEnvironment.Prepare();
            m_Folder = ProgramEnvironment.NewTempFolder();
            // Reload first so Clear works on the stored queue, then Save persists the empty queue.
            SavedPictures.Default.Reload();
            PictureManager.UnusedPictures.Clear();
            SavedPictures.Default.Save();
        }

        public void Dispose()
        {
            ProgramEnvironment.DeleteFolder(m_Folder);
        }

        /// <summary>
        /// A picture file as the user picks one.
        /// </summary>
        private string NewImageFile(string pName, int pWidth, int pHeight)
        {
            string path = Path.Combine(m_Folder, pName);
            // Bitmap and Graphics are disposed to release their GDI+ resources once the PNG is
            // written.
            using (var bitmap = new Bitmap(pWidth, pHeight))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.SteelBlue);
                }
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        private static Size SizeOf(string pPath)
        {
            // Image.FromFile keeps the file locked while the image is open; disposing right after
            // reading the size lets the picture manager delete the file later.
            using (Image image = Image.FromFile(pPath))
            {
                return image.Size;
            }
        }

        /// <summary>
        /// A repository whose only stored contact has a picture stored from the given file.
        /// </summary>
        private static DataRepository RepositoryWithContactPicture(string pPictureFile)
        {
            var previousRun = new DataRepository();
            // Both lists are cleared so the saved stores hold only the one contact added below.
            previousRun.Calls.Clear();
            previousRun.Contacts.Clear();
            Contact contact = TestData.NewContact("Max", "Muster", "30", "1234567");
            // The contact keeps the path of the stored copy, not that of the picked file.
            contact.Picture.SourcePath = PictureManager.CopyLocalContactPicture(pPictureFile);
            previousRun.Contacts.Add(contact);
            previousRun.SaveCallsPersistent();
            previousRun.SaveContactsPersistent();
            // A new repository reads the saved stores, as the next start would.
            return new DataRepository();
        }

        #endregion

        #region Job

        [Fact]
        public void ReplacedContactPictureIsStoredScaledAndTheOldCopyIsDeletedAtTheNextStart()
        {
            DataRepository repository = RepositoryWithContactPicture(NewImageFile("old.png", 50, 50));
            string oldCopy = repository.Contacts.Single().Picture.SourcePath;
            // Same phone number as the stored contact, with a newly picked picture of 200 by 100.
            Contact edited = TestData.NewContact(null, null, "30", "1234567");
            edited.Picture.SourcePath = NewImageFile("new.png", 200, 100);

            Assert.True(repository.UpdateContact(edited));
            string newCopy = repository.Contacts.Single().Picture.SourcePath;
            SavedPictures.Default.Reload();
            // Reloading and then deleting acts like the next start, working from the persisted
            // queue.
            PictureManager.DeleteUnusedPictures();

            Assert.NotEqual(oldCopy, newCopy);
            Assert.StartsWith(Path.Combine(ProgramEnvironment.Prepare(), "JAM Software"), newCopy);
            // 200 by 100 scaled into 70 by 140: the factors are 70/200 = 0.35 and 140/100 = 1.4,
            // and the smaller one, 0.35, gives 70 by 35.
            Assert.Equal(new Size(70, 35), SizeOf(newCopy));
            Assert.False(File.Exists(oldCopy));
            Assert.True(File.Exists(newCopy));
            SavedPictures.Default.Reload();
            Assert.Empty(PictureManager.UnusedPictures);
        }

        #endregion

        #region Rules

        [Fact]
        public void PictureIsScaledToFitSeventyByHundredFortyKeepingItsProportions()
        {
            string copy = PictureManager.CopyLocalContactPicture(NewImageFile("tall.png", 100, 400));

            // 100 by 400 scaled into 70 by 140: the factors are 0.7 and 0.35, and 0.35 gives 35 by
            // 140.
            Assert.Equal(new Size(35, 140), SizeOf(copy));
            // The copy gets its own path; the picked file stays where it was.
            Assert.NotEqual(Path.Combine(m_Folder, "tall.png"), copy);
        }

        [Fact]
        public void NoFileAMissingFileOrTheDefaultPictureGiveTheDefaultPicture()
        {
            Assert.Equal(Picture.cDefaultPicPath, PictureManager.CopyLocalContactPicture(string.Empty));
            Assert.Equal(Picture.cDefaultPicPath, PictureManager.CopyLocalContactPicture(Path.Combine(m_Folder, "missing.png")));
            Assert.Equal(Picture.cDefaultPicPath, PictureManager.CopyLocalContactPicture(Picture.cDefaultPicPath));
        }

        [Fact]
        public void PictureIsQueuedOnceAndTheDefaultPictureNever()
        {
            string picture = NewImageFile("queued.png", 10, 10);

            // Queued twice, the picture is kept once, and the default picture path is not queued
            // at all.
            PictureManager.AddUnusedPicture(picture);
            PictureManager.AddUnusedPicture(picture);
            PictureManager.AddUnusedPicture(Picture.cDefaultPicPath);
            SavedPictures.Default.Reload();

            Assert.Equal(new[] { picture }, PictureManager.UnusedPictures);
        }

        #endregion
    }
}
