using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using TalriTia.Net.Diagnostics;
using TalriTia.Net.Extensions;
using Xunit;
using Assert = Xunit.Assert;
using DebugAssert = TalriTia.Net.Diagnostics.Assert;

namespace Tests.TalriTia
{
    public class DiagnosticsTests
    {
        [Fact]
        public void ArgumentChecksThrowArgumentNullExceptionNamingTheArgument()
        {
            Validate.ArgumentNotNull(new object(), "value");
            Validate.ArgumentNotNullOrEmpty("a", "value");
            Validate.ArgumentNotNullOrWhiteSpace(" a", "value");

            Assert.Equal("value", Assert.Throws<ArgumentNullException>(() => Validate.ArgumentNotNull(null, "value")).ParamName);
            Assert.Equal("text", Assert.Throws<ArgumentNullException>(() => Validate.ArgumentNotNullOrEmpty(string.Empty, "text")).ParamName);
            Assert.Throws<ArgumentNullException>(() => Validate.ArgumentNotNullOrEmpty(null, "text"));
            Assert.Throws<ArgumentNullException>(() => Validate.ArgumentNotNullOrWhiteSpace(" \t", "text"));
            Assert.Throws<ArgumentNullException>(() => Validate.ArgumentNotNullOrWhiteSpace(null, "text"));
        }

        [Fact]
        public void StateChecksThrowInvalidOperationExceptionWithInvariantMessage()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            try
            {
                Validate.IsTrue(true, "unused {0}", 1);
                Validate.IsFalse(false, "unused");
                Validate.IsNotNull(new object(), "unused");

                Assert.Equal("bad 1.5", Assert.Throws<InvalidOperationException>(() => Validate.IsTrue(false, "bad {0}", 1.5)).Message);
                Assert.Throws<InvalidOperationException>(() => Validate.IsFalse(true, "bad"));
                Assert.Throws<InvalidOperationException>(() => Validate.IsNotNull(null, "bad"));
                Assert.Throws<InvalidOperationException>(() => Validate.IsNotNullOrEmpty(string.Empty, "bad"));
                Assert.Throws<InvalidOperationException>(() => Validate.IsNotNullOrWhiteSpace("  ", "bad"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CollectionChecksThrowInvalidOperationException()
        {
            var items = new List<int> { 1, 2 };
            CollectionValidate.IsNotEmpty(items, "unused");
            CollectionValidate.Contains(items, i => i == 2, "unused");
            CollectionValidate.NotContains(items, i => i == 3, "unused");
            CollectionValidate.IsEmpty(new int[0], "unused");

            Assert.Equal("has 2", Assert.Throws<InvalidOperationException>(() => CollectionValidate.IsEmpty(items, "has {0}", items.Count)).Message);
            Assert.Throws<InvalidOperationException>(() => CollectionValidate.IsNotEmpty(new int[0], "empty"));
            Assert.Throws<InvalidOperationException>(() => CollectionValidate.Contains(items, i => i == 3, "missing"));
            Assert.Throws<InvalidOperationException>(() => CollectionValidate.NotContains(items, i => i == 1, "found"));
        }

        [Fact]
        public void DebugAssertionsReportFailuresOnlyWhenTheConditionFails()
        {
            using (var recorder = new FailureRecorder())
            {
                DebugAssert.IsTrue(true, "never");
                DebugAssert.ArgumentNotNull(new object(), "value");
                DebugAssert.IsOfType("text", typeof(string), "never");
                Assert.Empty(recorder.Failures);

                DebugAssert.ArgumentNotNull(null, "value");
                DebugAssert.IsFalse(true, "was {0}", true);
                DebugAssert.IsOfType(new object(), typeof(string), "not a string");
                DebugAssert.ValidIdentifier("a.b", "{0} is no identifier", "a.b");
                CollectionAssert.AllElementsAreUnique(new[] { 1, 2, 2 }, "duplicates");
                CollectionAssert.ContainsKey(new Dictionary<int, int>(), 1, "no key {0}", 1);

                Assert.Equal(
                    new[] { "value is null.", "was True", "not a string", "a.b is no identifier", "duplicates", "no key 1" },
                    recorder.Failures);
            }
        }

        [Fact]
        public void BracesInAFormattedAssertionMessageAreReportedAsTheyAre()
        {
            using (var recorder = new FailureRecorder())
            {
                DebugAssert.IsNotNull(null, "value {0}", "{x}");
                DebugAssert.ArgumentNotNullOrEmpty(string.Empty, "a{b}");
                DebugAssert.Fail("{0}", "}{");

                Assert.Equal(new[] { "value {x}", "a{b} is null or empty.", "}{" }, recorder.Failures);
            }
        }

        [Fact]
        public void AssertionExtensionsReportThroughTheAssertions()
        {
            using (var recorder = new FailureRecorder())
            {
                "a".AssertArgumentNotNullOrWhiteSpace("text");
                new[] { 1 }.AssertContains(1, "never");
                Assert.Empty(recorder.Failures);

                " ".AssertArgumentNotNullOrWhiteSpace("text");
                false.AssertIsTrue("false {0}", 0);
                new[] { 1 }.AssertNotContains(1, "contains {0}", 1);
                CollectionAssertionExtensions.AllElementsAreUnique(new[] { "a", "a" }, "twice");

                Assert.Equal(new[] { "text is null or whitespace.", "false 0", "contains 1", "twice" }, recorder.Failures);
            }
        }

        [Fact]
        public void NumericAssertionExtensionsReportOnlyAFailingValue()
        {
            using (var recorder = new FailureRecorder())
            {
                5.AssertIsGreaterThanZero("never");
                2.AssertIsLessThan(3, "never");
                2f.AssertAreEqual(2f, "never");
                1.5.AssertIsNotNaN("never");
                Assert.Empty(recorder.Failures);

                (-5).AssertIsGreaterThanZero("{0} not above zero", -5);
                3.AssertIsLessThan(2, "not less");
                7.5f.AssertAreEqual(2f, "not equal");
                float.NaN.AssertIsNotNaN("NaN");
                0m.AssertIsLessThanZero("not negative");
                3u.AssertAreNotEqual(3u, "equal");

                Assert.Equal(new[] { "-5 not above zero", "not less", "not equal", "NaN", "not negative", "equal" }, recorder.Failures);
            }
        }
    }
}
