using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>Each stage cleared and failed by a list of the host's commands, as a player types them.</summary>
    public class PlaysTests
    {
        private static readonly string Folder = Path.Combine(System.AppContext.BaseDirectory, "plays");

        public static IEnumerable<object[]> Plays()
        {
            return Directory.GetFiles(Folder, "*.txt").Select(f => new object[] { Path.GetFileName(f) });
        }

        /// <summary>plays/NN-Stage-clear.txt ends on the clear screen, NN-Stage-fail.txt on the failure screen.</summary>
        [Theory]
        [MemberData(nameof(Plays))]
        public void PlayEndsOnItsScreen(string file)
        {
            int stage = int.Parse(file.Substring(0, 2));
            var play = new Play(stage);
            play.Run(File.ReadAllLines(Path.Combine(Folder, file)));
            bool clear = file.EndsWith("-clear.txt");
            Assert.True(Play.Shown("SuccessCanvas") == clear && Play.Shown("FailedCanvas") != clear, play.Output.ToString());
        }

        /// <summary>On FatherSenaka the boiling kettle sends the mother to the stove; back to the channel she left, she sits down again.</summary>
        [Fact]
        public void TheMotherBackToHerChannelSitsDownAndPlayGoesOn()
        {
            string[] lines = File.ReadAllLines(Path.Combine(Folder, "09-FatherSenaka-clear.txt"));
            var play = new Play(9).Run(lines.Take(System.Array.IndexOf(lines, "tap Action21") + 1).ToArray()).Run("wait 0.3");
            Assert.Null(Play.Find("Action20_KitchenConroArea"));

            play.Run("wait 12");
            Assert.NotNull(Play.Find("Action20_KitchenConroArea"));
            Assert.True(UtilTouch.isEnabled);
            Assert.False(Play.Shown("FailedCanvas"));
        }
    }
}
