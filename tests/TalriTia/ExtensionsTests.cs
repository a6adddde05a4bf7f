using System;
using System.Globalization;
using System.IO;
using System.Threading;
using TalriTia.Net.Extensions;
using Xunit;

namespace Tests.TalriTia
{
    public class ExtensionsTests
    {
        [Fact]
        public void HasFlagTestsEveryBitOfTheFlagAndRefusesAnotherEnumType()
        {
            var access = FileAccess.ReadWrite;

            Assert.True(EnumExtensions.HasFlag(access, FileAccess.Read));
            Assert.False(EnumExtensions.HasFlag(FileAccess.Read, FileAccess.ReadWrite));
            Assert.True(EnumExtensions.HasFlag(FileShare.Read, FileShare.None));
            Assert.Throws<ArgumentException>(() => EnumExtensions.HasFlag(access, FileShare.Read));
        }

        [Fact]
        public void IsNullOrWhiteSpaceIsTrueForNullEmptyAndBlankText()
        {
            Assert.True(((string)null).IsNullOrWhiteSpace());
            Assert.True(string.Empty.IsNullOrWhiteSpace());
            Assert.True(" \t\n".IsNullOrWhiteSpace());
            Assert.False(" a ".IsNullOrWhiteSpace());
        }

        [Fact]
        public void FormatUsesTheInvariantOrTheGivenCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            try
            {
                Assert.Equal("1.5 {a}", "{0} {{a}}".FormatInvariant(1.5));
                Assert.Equal("1,5", "{0}".Format(CultureInfo.GetCultureInfo("fr-FR"), 1.5));
                Assert.Throws<ArgumentNullException>(() => ((string)null).FormatInvariant(1));
                Assert.Throws<FormatException>(() => "{1}".FormatInvariant(1));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
