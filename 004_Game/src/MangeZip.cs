/*
 * Unpacks a downloaded zip pack: StartUnZip puts the archive's files into <destRoot><id>/ and
 * then deletes the archive.
 */
using System.IO;
using System.IO.Compression;

namespace Game
{
    public class MangeZip
    {
        public void StartUnZip(string zipPath, string destRoot, string id)
        {
            ZipFile.ExtractToDirectory(zipPath, destRoot + id, true);
            File.Delete(zipPath);
        }
    }
}
