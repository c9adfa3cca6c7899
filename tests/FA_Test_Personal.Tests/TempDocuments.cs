using System;
using System.IO;
using Xunit;

// The tests share QuestionManager.Instance, RegistedManager.Instance and HOME, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FA_Test_Personal.Tests
{
    /// <summary>
    /// Points the Documents folder (SpecialFolder.Personal, $HOME/Documents on Linux) at a new
    /// temporary folder until disposed.
    /// </summary>
    internal sealed class TempDocuments : IDisposable
    {
        private readonly string oldHome = Environment.GetEnvironmentVariable("HOME");
        private readonly string home = Directory.CreateTempSubdirectory("fa_test_").FullName;

        public TempDocuments()
        {
            Path = System.IO.Path.Combine(home, "Documents");
            Directory.CreateDirectory(Path);
            Environment.SetEnvironmentVariable("HOME", home);
        }

        public string Path { get; }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("HOME", oldHome);
            Directory.Delete(home, true);
        }
    }
}
