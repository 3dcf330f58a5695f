// Stand-in for the SystemInterface library: wrappers around System.IO.Directory and System.Environment,
// and PathSafe.Combine.
using System.IO;

namespace SystemInterface
{
    public interface IEnvironment
    {
        void Exit(int exitCode);
    }

    public class EnvironmentWrap : IEnvironment
    {
        public void Exit(int exitCode)
        {
            System.Environment.Exit(exitCode);
        }
    }
}

namespace SystemInterface.IO
{
    public interface IDirectory
    {
        void CreateDirectory(string path);
        void Delete(string path);
    }

    public class DirectoryWrap : IDirectory
    {
        public void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        public void Delete(string path)
        {
            Directory.Delete(path);
        }
    }

    public static class PathSafe
    {
        private static readonly char[] Separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };

        /// <summary>
        /// Joins two parts with one separator. Unlike Path.Combine it never checks for invalid characters.
        /// </summary>
        public static string Combine(string path1, string path2)
        {
            if (string.IsNullOrEmpty(path1))
                return path2 ?? "";
            if (string.IsNullOrEmpty(path2))
                return path1;

            return path1.TrimEnd(Separators) + Path.DirectorySeparatorChar + path2.TrimStart(Separators);
        }
    }
}
