/*
 * Runs Main against a temporary file with the console redirected, then drives both methods
 * directly with hand-built definitions. Printed and returned values are compared to fixed
 * expectations within a small float tolerance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// Nodes.Instance and EdgesDict.Instance are process-wide, and the start test redirects the console.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NewMethodApplication.Tests
{
    public class NewMethodTests
    {
        static void AssertClose(float[] expected, IEnumerable<float> actual)
        {
            // Each value is compared element by element within 1e-5, which absorbs float rounding
            // in sums such as 11f / 12.
            Assert.Equal(expected, actual, (e, a) => Math.Abs(e - a) < 1e-5f);
        }

        /// <summary>
        /// Each params array becomes one alternative, in order, after the weights.
        /// </summary>
        static NewMethodDefinition Definition(float zeta0, float zeta1, float[] weights, params float[][] alternatives)
        {
            var def = new NewMethodDefinition { Zeta0 = zeta0, Zeta1 = zeta1, criteriumWeight = new Vector(weights) };
            def.alternatives.AddRange(alternatives.Select(a => new Vector(a)));
            return def;
        }

        [Fact]
        public void StartPrintsTheRowsOfTheChosenMethodAndFailsOnBadInput()
        {
            var file = System.IO.Path.GetTempFileName();
            var output = new StringWriter();
            var error = new StringWriter();
            // The original writers are kept so the finally block can restore them even when an
            // assertion throws.
            var (stdout, stderr) = (Console.Out, Console.Error);
            Console.SetOut(output);
            Console.SetError(error);
            try
            {
                // The blank line is skipped, so this gives weights "3 1" and four alternatives,
                // which is why each printed row holds four values.
                File.WriteAllText(file, "3 1\n\n1 3\n2\t2\n3 1\n3 3\n");
                // The no-path run prints first, so output rows 0 to 2 come from it and rows 3 to 5
                // from the path run.
                Assert.Equal(0, Program.Main(new[] { file, "--nopath", "--zeta0", "0.1" }));
                Assert.Equal(0, Program.Main(new[] { file, "--zeta0", "0.1" }));
                // The unparsable "x" makes the run fail. The test expects its message to quote
                // 'x'.
                File.WriteAllText(file, "3 1\n1 x\n");
                Assert.Equal(1, Program.Main(new[] { file }));
                Assert.Equal(1, Program.Main(new string[0]));
            }
            finally
            {
                Console.SetOut(stdout);
                Console.SetError(stderr);
                File.Delete(file);
            }
            var rows = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries)
                .Select(row => row.Split(": ")).ToArray();
            Assert.Equal(new[] { "up", "down", "down-up", "up", "down", "down-up" }, rows.Select(row => row[0]));
            // The test relies on each printed row separating its values with single spaces.
            var values = rows.Select(row => row[1].Split(' ').Select(float.Parse)).ToArray();
            AssertClose(new[] { 0.775f, 0.5f, 0.325f, 0.1f }, values[0]);
            AssertClose(new[] { 0.325f, 0.5f, 0.775f, 1f }, values[1]);
            AssertClose(new[] { -0.45f, 0f, 0.45f, 0.9f }, values[2]);
            AssertClose(new[] { 0.8f, 0.6f, 0.4f, 0f }, values[3]);
            // Exactly two failing calls were made, so exactly two messages are expected, in call
            // order.
            var messages = error.ToString().Trim().Split('\n');
            Assert.Equal(2, messages.Length);
            Assert.Contains("'x'", messages[0]);
            Assert.StartsWith("usage:", messages[1]);
        }

        [Fact]
        public void NopathScalesEachStepByTheCriterionRangeAndZeta1()
        {
            // The middle criterion has a single value, so it only ever adds Zeta0. The last
            // alternative repeats the second, and the results may be asked for more than once.
            var def = Definition(0.5f, 2f, new[] { 1f, 1f, 2f },
                new[] { 2f, 5f, 1f }, new[] { 3f, 5f, 4f }, new[] { 6f, 5f, 2f }, new[] { 3f, 5f, 4f });
            var method = new NewMethodNopath(def);
            method.GetResults();
            var results = method.GetResults();
            // The repeated alternative gets the same values as the second one (0.75 and 1.25).
            AssertClose(new[] { 1.625f, 0.75f, 11f / 12, 0.75f }, results[0]);
            AssertClose(new[] { 0.5f, 1.25f, 23f / 24, 1.25f }, results[1]);
            // Each down-up value is down minus up, for example 0.5 - 1.625 = -1.125.
            AssertClose(new[] { -1.125f, 0.5f, 1f / 24, 0.5f }, results[2]);
        }

        [Fact]
        public void PathSumsLatticeEdgesAndCountsZeroAtTheExtremePoints()
        {
            var def = Definition(0.1f, 1f, new[] { 3f, 1f },
                new[] { 1f, 3f }, new[] { 2f, 2f }, new[] { 3f, 1f }, new[] { 3f, 3f }, new[] { 1f, 1f });
            // A definition handed to a second method is initialised again.
            new NewMethod(def);
            var results = new NewMethod(def).GetResults();
            // The extreme alternatives get zero: [3, 3] in the up row and [1, 1] in the down row.
            AssertClose(new[] { 0.8f, 0.6f, 0.4f, 0f, 1.2f }, results[0]);
            AssertClose(new[] { 0.4f, 0.6f, 0.8f, 1.2f, 0f }, results[1]);
            AssertClose(new[] { -0.4f, 0f, 0.4f, 1.2f, -1.2f }, results[2]);
        }
    }
}
