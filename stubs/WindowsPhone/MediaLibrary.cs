// Stand-in for Microsoft.Xna.Framework.Media.MediaLibrary: saved pictures become files in the
// isolated store folder "MediaLibrary".
using System;
using System.IO;
using System.IO.IsolatedStorage;

namespace Microsoft.Xna.Framework.Media
{
    /// <summary>
    /// Saved pictures become files in the app's isolated store, not pictures in the phone's library
    /// as with XNA's SavePicture, and Dispose releases nothing.
    /// </summary>
    public sealed class MediaLibrary : IDisposable
    {
        public const string Folder = "MediaLibrary";

        public void SavePicture(string name, Stream source)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                store.CreateDirectory(Folder);
                using (var file = store.OpenFile(Folder + "/" + name, FileMode.Create))
                    source.CopyTo(file);
            }
        }

        public void Dispose()
        {
        }
    }
}
