// Engine stand-in: Unity's Application, SystemInfo and QualitySettings, read from this machine or held as plain values.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        // The folder named by GAME_DATA_PATH, else one in the user's local data; made when missing.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn", "GameData");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // The game is built for phones; the stand-in runs as the Android player.
        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static bool isWebPlayer => false;

        // The start switches this with its "offline" and "online" commands.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url)
        {
            Console.WriteLine("[open url] " + url);
        }

        // Set by Quit: the host ends the app after the current command (OnApplicationQuit, then exit).
        public static bool quitRequested { get; private set; }

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public static class SystemInfo
    {
        static int s_MemoryMB = -1;
        static int s_FrequencyMHz = -1;

        public static int systemMemorySize
        {
            get
            {
                if (s_MemoryMB < 0) s_MemoryMB = ReadMemoryMB();
                return s_MemoryMB;
            }
        }

        public static int processorCount => Environment.ProcessorCount;

        public static int processorFrequency
        {
            get
            {
                if (s_FrequencyMHz < 0) s_FrequencyMHz = ReadFrequencyMHz();
                return s_FrequencyMHz;
            }
        }

        // Nothing is rendered here: the graphics values are those of a plain desktop card.
        public static int graphicsMemorySize => 1024;
        public static bool graphicsMultiThreaded => true;
        public static int maxTextureSize => 16384;
        public static bool supportsShadows => true;

        static int ReadMemoryMB()
        {
            try
            {
                foreach (string line in File.ReadLines("/proc/meminfo"))
                {
                    if (line.StartsWith("MemTotal:"))
                    {
                        string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        return (int)(long.Parse(parts[1]) / 1024);
                    }
                }
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        }

        // In MHz; 0 when this machine does not tell.
        static int ReadFrequencyMHz()
        {
            try
            {
                const string maxFreq = "/sys/devices/system/cpu/cpu0/cpufreq/cpuinfo_max_freq";
                if (File.Exists(maxFreq))
                {
                    return (int)(long.Parse(File.ReadAllText(maxFreq).Trim()) / 1000);
                }
                if (File.Exists("/proc/cpuinfo"))
                {
                    foreach (string line in File.ReadLines("/proc/cpuinfo"))
                    {
                        if (line.StartsWith("cpu MHz"))
                        {
                            string value = line.Substring(line.IndexOf(':') + 1).Trim();
                            return (int)double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            catch (FormatException) { }
            return 0;
        }
    }

    public static class QualitySettings
    {
        static readonly string[] s_Names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        // Unity's default level for the Android player.
        static int s_Level = 2;

        public static string[] names => (string[])s_Names.Clone();

        public static int GetQualityLevel() => s_Level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            s_Level = Mathf.Clamp(index, 0, s_Names.Length - 1);
        }

        public static int antiAliasing { get; set; }
    }
}
