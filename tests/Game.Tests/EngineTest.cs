using System;
using System.IO;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Base of the tests: each starts from an empty world with the checkout's src paths and a fresh save folder.
    /// </summary>
    public abstract class EngineTest
    {
        /// <summary>The checkout's src/ folder.</summary>
        protected readonly string SourcePath;

        /// <summary>This test's own persistent data folder (a fresh temp folder).</summary>
        protected readonly string PersistentPath;

        protected EngineTest()
        {
            SourcePath = FindSourceFolder();
            PersistentPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            EngineHost.Reset();
            EngineHost.frameTime = 1f / 30f;
            EngineHost.Configure(Path.Combine(PersistentPath, "Data"), Path.Combine(SourcePath, "StreamingAssets"), PersistentPath, Path.Combine(SourcePath, "Resources"));
            // The Timer's clock outlives a world: it is set back to the engine's, as the game does on resuming.
            Timer.Reset();
            Timer.ResumeApplication();
        }

        static string FindSourceFolder()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                string src = Path.Combine(d.FullName, "src");
                if (File.Exists(Path.Combine(src, "Game.csproj"))) return src;
            }
            throw new DirectoryNotFoundException("the checkout's src/ folder was not found above " + AppContext.BaseDirectory);
        }
    }
}
