using System;
using System.IO;
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

// Static state (Time, scenes, PlayerPrefs, UtilTouch, _Common) is shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>A run of the start, as play/ does it, with PlayerPrefs in a file of its own.</summary>
    public sealed class Play
    {
        public readonly StringWriter Output = new StringWriter();
        public readonly Host Host;

        /// <summary>Starts on the Title, or on a stage; unless told otherwise the tutorial was seen and every stage is open.</summary>
        public Play(int stage = 0, bool tutorialSeen = true, int unlocked = 14, string prefs = null)
        {
            PlayerPrefs.File = prefs ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
            if (prefs == null)
            {
                if (tutorialSeen)
                {
                    PlayerPrefs.SetInt("IsTutorialView", 1);
                }
                if (unlocked > 0)
                {
                    PlayerPrefs.SetInt("SuccessStageNum", unlocked);
                }
            }
            Host = new Host(Output);
            Host.Start(stage);
        }

        /// <summary>Typed commands, one a line; fails on any the host refuses or any script exception.</summary>
        public Play Run(params string[] lines)
        {
            foreach (string line in lines.SelectMany(l => l.Split('\n')))
            {
                int before = Output.ToString().Length;
                Host.Run(line);
                string printed = Output.ToString().Substring(before);
                Assert.False(printed.StartsWith("!"), line + " => " + printed);
            }
            Assert.Empty(Engine.Exceptions);
            return this;
        }

        public void Wait(float seconds) { Host.Wait(seconds); }

        public static GameObject Find(string path) { return GameObject.Find(path); }

        public static T Get<T>(string path) { return GameObject.Find(path).GetComponent<T>(); }

        public static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

        public static bool Shown(string canvas)
        {
            return Host.Shown(canvas);
        }

        public static int[] Items()
        {
            return Host.Items().Select(t => t.GetComponent<HaveItem>().ItemVal).ToArray();
        }

        public static bool Played(string clip, float volume = 1f)
        {
            return AudioSource.Played.Contains((clip, volume));
        }
    }
}
