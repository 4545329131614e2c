// Stand-in for the game engine: the application and the device's movie player. Each logs what
// it was asked and keeps it for the host to read; nothing is loaded, opened or played.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// The stream progress of each level, from 0 to 1, as the host sets it.
        /// </summary>
        public static readonly Dictionary<int, float> StreamProgress = new Dictionary<int, float>();

        public static string LoadedLevel { get; set; }
        public static string OpenedUrl { get; set; }

        /// <summary>
        /// The folder that the setting PERSISTENT_DATA_PATH names, or one in the temp folder.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetTempPath(), "persistentDataPath");
                }

                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void LoadLevel(string name)
        {
            Debug.Log("LoadLevel " + name);
            LoadedLevel = name;
        }

        public static void LoadLevel(int index)
        {
            LoadLevel(index.ToString());
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
            OpenedUrl = url;
        }

        public static bool CanStreamedLevelBeLoaded(int levelIndex)
        {
            return GetStreamProgressForLevel(levelIndex) >= 1;
        }

        public static float GetStreamProgressForLevel(int levelIndex)
        {
            float progress;
            StreamProgress.TryGetValue(levelIndex, out progress);
            return progress;
        }
    }

    public enum FullScreenMovieControlMode
    {
        CancelOnInput
    }

    public enum FullScreenMovieScalingMode
    {
        AspectFit
    }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode,
            FullScreenMovieScalingMode scalingMode)
        {
            Debug.Log("PlayFullScreenMovie " + path);
            return true;
        }
    }
}
