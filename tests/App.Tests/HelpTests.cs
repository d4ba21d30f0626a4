/*
 * Collects every quoted "name.htm" literal in the source tree and checks that each one appears,
 * after a '/', in the compiled help file read as ASCII bytes.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
using Xunit;

namespace App.Tests
{
    public class HelpTests
    {
        [Fact]
        public void EveryTopicTheCodeOpensIsInTheHelpFile()
        {
            Program.Start();
            string src = Path.GetFullPath(Path.Combine(FileAPI.appStartupPath, "../../../../../src"));
            string[] topics = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), "\"(\\w+\\.htm)\"").Cast<Match>())
                .Select(m => m.Groups[1].Value).Distinct().ToArray();
            // Requiring at least twelve distinct topics keeps the check from passing when the
            // regex matches nothing.
            Assert.True(topics.Length >= 12);
            string chm = Encoding.ASCII.GetString(File.ReadAllBytes(FileAPI.applicationHelpFile));
            Assert.All(topics, topic => Assert.Contains("/" + topic, chm));
        }
    }
}
