/*
 * Pins the MathUtils helpers to hand-traced inputs and outputs, so a change in rounding, clamping,
 * wrapping or order shows up as a failed equality. Randomness is seeded to make the draws
 * repeatable. Floating results are compared to 3 or 4 decimals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MathUtilsTests
{
    /// <summary>
    /// Radians per degree, built from MathUtils.Rad180, so radian expectations can be written as
    /// degree counts times Deg.
    /// </summary>
    private const float Deg = MathUtils.Rad180 / 180;

    [Fact]
    public void IndexMappingFollowsTheRowMajorLayoutAndClampsPositions()
    {
        // The first argument times the width plus the second gives 2 * 5 + 3 = 13. The Set and Get
        // extensions below must address that same slot in the 3 by 5 grid.
        Assert.Equal(13, MathUtils.Get1DIndexFrom2D(2, 3, 5));
        int[] grid = new int[15];
        grid.SetValue2D(2, 3, 5, 9);
        Assert.Equal(9, grid[13]);
        Assert.Equal(9, grid.GetValue2D(2, 3, 5));

        // Position 3 of a span of 10 with 4 steps lands at 3 / 10 * 4 = 1.2. That gives indexes 1
        // and 2, with weight 0.8 on index 1 and 0.2 on index 2.
        MathUtils.MapPositionToIndexes1D(3, 10, 4, out int i0, out int i1, out float c0, out float c1);
        Assert.Equal((1, 2), (i0, i1));
        Assert.Equal(0.8f, c0, 4);
        Assert.Equal(0.2f, c1, 4);
        // Position 12 is past the span, so both indexes clamp to the last one, 4, and all weight
        // goes to the first.
        MathUtils.MapPositionToIndexes1D(12, 10, 4, (a, b, ca, cb) => Assert.Equal((4, 4, 1f, 0f), (a, b, ca, cb)));
        // x = 3 maps as in the 1D case. y = -1 clamps to the start, giving indexes 0 and 1 with no
        // weight on the second.
        MathUtils.MapPositionToIndexes2D(3, -1, 10, 10, 4, 2, (x0, x1, y0, y1, cx0, cx1, cy0, cy1) =>
            Assert.Equal((1, 2, 0, 1, 0f), (x0, x1, y0, y1, cy1)));
    }

    [Fact]
    public void Interpolate2DWeighsTheFourCorners()
    {
        // Equal corners return that value whatever the weights.
        Assert.Equal(5, MathUtils.Interpolate2D(5, 5, 5, 5, 0.3f, 0.7f, 0.6f, 0.4f), 4);
        // X1 weights value1x, Y1 weights valuex1.
        Assert.Equal(10, MathUtils.Interpolate2D(0, 0, 10, 0, 0, 1, 1, 0), 4);
        // Full weight on X0 and Y1 picks the second argument alone.
        Assert.Equal(10, MathUtils.Interpolate2D(0, 10, 0, 0, 1, 0, 0, 1), 4);
        // All weights 0.5 make each corner count a quarter: ((0,0) + (0,10) + (10,0) + (0,10)) / 4
        // = (2.5, 5).
        Assert.Equal(new Vector2(2.5f, 5), MathUtils.Interpolate2D(Vector2.zero, new Vector2(0, 10), new Vector2(10, 0), new Vector2(0, 10), 0.5f, 0.5f, 0.5f, 0.5f));
        Assert.Equal(new Vector3(1, 1, 1), MathUtils.Interpolate2D(Vector3.one, Vector3.one, Vector3.one, Vector3.one, 0.5f, 0.5f, 0.5f, 0.5f));
    }

    [Fact]
    public void CircleWalkVisitsGridNodesInsideTheCircleOnly()
    {
        List<(int, int)> nodes = new List<(int, int)>();
        // Radius 2 around (5, 5) keeps nodes with dx² + dy² ≤ 4. Those are the centre, 4
        // neighbours, 4 diagonals at √2 and 4 nodes at distance exactly 2, 13 in all. (3, 4) lies
        // at √5 and is left out.
        MathUtils.ExecuteForEachNodeInsideCircle(new Vector2(5, 5), 2, 1, 10, 10, (x, y, d) => nodes.Add((x, y)));
        Assert.Equal(13, nodes.Count);
        Assert.Contains((3, 5), nodes);
        Assert.DoesNotContain((3, 4), nodes);
        Assert.All(nodes, n => Assert.InRange(n.Item1, 3, 7));

        nodes.Clear();
        // At the corner the walk clips to the grid. The expected order shows x in the outer loop
        // and y in the inner one, and (1, 1) at √2 is inside 1.5.
        MathUtils.ExecuteForEachNodeInsideCircle(new Vector2(0, 0), 1.5f, 1, 10, 10, (x, y, d) => nodes.Add((x, y)));
        Assert.Equal(new[] { (0, 0), (0, 1), (1, 0), (1, 1) }, nodes);
        // A circle wholly outside the 10 by 10 grid must never call the action.
        MathUtils.ExecuteForEachNodeInsideCircle(new Vector2(20, 20), 2, 1, 10, 10, (x, y, d) => throw new Exception("outside"));
    }

    [Fact]
    public void RangeConversionExtrapolatesOrClampsEvenIntoAReversedRange()
    {
        // The mapping is linear, 5 of [0, 10] becomes 50 of [0, 100], and the unclamped form
        // extrapolates 15 to 150.
        Assert.Equal(50, MathUtils.ConvertRangeUnclamped(5, 0, 10, 0, 100), 4);
        Assert.Equal(150, MathUtils.ConvertRangeUnclamped(15, 0, 10, 0, 100), 4);
        Assert.Equal(100, MathUtils.ConvertRangeClamped(15, 0, 10, 0, 100), 4);
        Assert.Equal(0, MathUtils.ConvertRangeClamped(-5, 0, 10, 0, 100), 4);
        // The target range 1 to 0 is reversed. 15 clamps to the source end 10, which maps to 0,
        // and -5 clamps to 0, which maps to 1.
        Assert.Equal(0, MathUtils.ConvertRangeClamped(15, 0, 10, 1, 0), 4);
        Assert.Equal(1, MathUtils.ConvertRangeClamped(-5, 0, 10, 1, 0), 4);
    }

    [Fact]
    public void AnglesNormalizeCompareAndLerpTheShortWay()
    {
        // -90 + 360 = 270.
        Assert.Equal(270, MathUtils.GetAngleDegreesSmallestPositiveEquivalent(-90), 3);
        Assert.Equal(270 * Deg, MathUtils.GetAngleRadiansSmallestPositiveEquivalent(-90 * Deg), 4);
        // The gap is taken across 0, so 350 and 10 are 20 apart in either order.
        Assert.Equal(20, MathUtils.GetSmallerPositiveAngleDegreesDifference(350, 10), 3);
        Assert.Equal(20, MathUtils.GetSmallerPositiveAngleDegreesDifference(10, 350), 3);
        Assert.Equal(20 * Deg, MathUtils.GetSmallerPositiveAngleRadiansDifference(350 * Deg, 10 * Deg), 4);
        // Halfway between 350 and 10 crosses 360 and lands on 0, not on the plain midpoint 180.
        Assert.Equal(0, MathUtils.LerpAngleDegreesToCloserUnclamped(350, 10, 0.5f), 3);
        Assert.Equal(0, MathUtils.LerpAngleDegreesToCloserUnclamped(10, 350, 0.5f), 3);
        // When no wrap is shorter, the result is the plain midpoint.
        Assert.Equal(30, MathUtils.LerpAngleDegreesToCloserUnclamped(20, 40, 0.5f), 3);
        Assert.Equal(0, MathUtils.LerpAngleRadiansToCloserUnclamped(350 * Deg, 10 * Deg, 0.5f), 4);

        Assert.Equal(2, MathUtils.GetThirdVectorCoordinate(3, 2, 1), 4);
        Quaternion target = new Quaternion(0, 0.6f, 0, 0.8f), reference = new Quaternion(0.6f, 0, 0, 0.8f);
        // Composing the target with its rotation relative to the reference must give back the
        // reference (0.6, 0, 0, 0.8), compared component by component to 4 decimals.
        Quaternion product = target * target.GetRelativeRotationFrom(reference);
        Assert.Equal(new[] { 0.6f, 0, 0, 0.8f }, new[] { product.x, product.y, product.z, product.w }.Select(v => (float)Math.Round(v, 4)));
    }

    [Fact]
    public void WrappingLoopsIndexesAndValuesIntoTheirRange()
    {
        // -1 wraps to the last index of 5, which is 4. 7 wraps to 7 - 5 = 2.
        Assert.Equal(4, MathUtils.GetWrappedIndex(-1, 5));
        Assert.Equal(2, MathUtils.GetWrappedIndex(7, 5));
        // Values wrap by the range width: -1 in 0..10 becomes 9, and 17 in 10..15 becomes 17 - 5 =
        // 12.
        Assert.Equal(9, MathUtils.GetWrappedValue(-1, 0, 10), 4);
        Assert.Equal(12, MathUtils.GetWrappedValue(17, 10, 15), 4);
    }

    [Fact]
    public void AveragesWeighTheFrontMost()
    {
        Assert.Equal(2, MathUtils.CalculateAverage(new float[] { 1, 2, 3 }), 4);
        // An empty array averages to NaN rather than throwing.
        Assert.True(float.IsNaN(MathUtils.CalculateAverage(new float[0])));
        // Indexes 2, 1, 0 weigh 3, 2, 1.
        Assert.Equal((3 * 30 + 2 * 20 + 10) / 6f, MathUtils.CalculateWeightedAverage(new float[] { 10, 20, 30 }, 2, -1), 4);
        // Starting at index 0 with step -1 wraps to index 2 and then 1. That puts weights 3, 2 and
        // 1 on 10, 30 and 20.
        Assert.Equal((3 * 10 + 2 * 30 + 20) / 6f, MathUtils.CalculateWeightedAverage(new float[] { 10, 20, 30 }, 0, -1), 4);
    }

    [Fact]
    public void TimeSplitsIntoMinutesAndSeconds()
    {
        // 125.5 seconds is 2 * 60 + 5.5.
        MathUtils.SplitTimeToMS(125.5f, out int minutes, out float seconds);
        Assert.Equal(2, minutes);
        Assert.Equal(5.5f, seconds, 4);
    }

    [Fact]
    public void RandomHelpersGiveSignsPermutationsAndPartsOfASum()
    {
        UnityEngine.Random.InitState(3);
        int[] signs = Enumerable.Range(0, 50).Select(i => MathUtils.GetRandomSign()).ToArray();
        // Fifty seeded draws must yield both -1 and 1 and nothing else.
        Assert.Equal(new[] { -1, 1 }, signs.Distinct().OrderBy(s => s));

        List<int> items = Enumerable.Range(0, 20).ToList();
        // Shuffle reorders the list in place, must move something, and must keep every element
        // exactly once.
        items.Shuffle();
        Assert.NotEqual(Enumerable.Range(0, 20), items);
        Assert.Equal(Enumerable.Range(0, 20), items.OrderBy(i => i));

        List<int> parts = new List<int>();
        // Three parts within 0..10 that add up to 10.
        MathUtils.GetPositiveRandomNumbersWithSum(3, 10, parts);
        Assert.Equal(3, parts.Count);
        Assert.Equal(10, parts.Sum());
        Assert.All(parts, p => Assert.InRange(p, 0, 10));
        // The list ends holding only 7, so earlier contents are cleared. A single part takes the
        // whole sum.
        MathUtils.GetPositiveRandomNumbersWithSum(1, 7, parts);
        Assert.Equal(new[] { 7 }, parts);
    }

    [Fact]
    public void AgeCountsOnlyBirthdaysAlreadyReached()
    {
        DateTime leapBirth = new DateTime(2000, 2, 29);
        // For a leap-day birth in a non-leap year, the day before 1 March is still short of the
        // birthday, and 1 March reaches it.
        Assert.Equal(22, MathUtils.CalculateAge(leapBirth, new DateTime(2023, 2, 28)));
        Assert.Equal(23, MathUtils.CalculateAge(leapBirth, new DateTime(2023, 3, 1)));
        // The birthday itself counts as reached.
        Assert.Equal(23, MathUtils.CalculateAge(new DateTime(2000, 6, 15), new DateTime(2023, 6, 15)));
    }
}
