/*
 * Checks single rules apart from the scenes: the nearest point on a segment, the brush falloff,
 * Messenger's typed broadcast and Cleanup, and ItemData's count of opaque check pixels. Parallel
 * runs are switched off for the whole assembly, and this covers GameTests too.
 */
using UnityEngine;
using Xunit;

// The stand-in engine's state is process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests
{
	[Fact]
	public void NearestPointIsClampedToTheSegmentAndIsItsStartWhenBothEndsMeet()
	{
		Vector2 a = new Vector2(0, 0), b = new Vector2(10, 0);
		Assert.Equal(new Vector2(4, 0), Mathfx.NearestPointStrict(a, b, new Vector2(4, 3)));
		Assert.Equal(a, Mathfx.NearestPointStrict(a, b, new Vector2(-5, 1)));
		Assert.Equal(b, Mathfx.NearestPointStrict(a, b, new Vector2(15, 1)));
		Assert.Equal(a, Mathfx.NearestPointStrict(a, a, new Vector2(3, 3)));
	}

	[Fact]
	public void FalloffIsOneAtTheCentreSaturatesOverMostOfTheBrushAndIsSmallAtItsEdge()
	{
		Assert.Equal(1f, Mathfx.GaussFalloff(0, 18));
		// At 90% of an 18 radius, 16.2, the falloff must still be at least 0.01. At 18 it drops
		// below that.
		Assert.True(Mathfx.GaussFalloff(0.9f * 18, 18) * 100 >= 1);
		Assert.True(Mathfx.GaussFalloff(18, 18) * 100 < 1);
	}

	[Fact]
	public void TypedBroadcastReachesItsListenerUnheardOnesDoNothingAndCleanupDropsListeners()
	{
		Color heard = default;
		Messenger.AddListener<Color>("test", c => heard = c);
		Messenger.Broadcast("nobody listens");
		Messenger.Broadcast<Color>("test", Color.white);
		Assert.Equal(Color.white, heard);
		Messenger.Cleanup();
		Messenger.Broadcast<Color>("test", new Color(1, 0, 0));
		Assert.Equal(Color.white, heard);
	}

	[Fact]
	public void MaxCountsOnlyOpaqueCheckPixels()
	{
		Color clear = new Color(0, 0, 0, 0);
		Color[] check = { new Color(1, 0, 0), clear, new Color(0, 0, 1), clear };
		// Two of the four check pixels are opaque, so Max is 2.
		Assert.Equal(2, new ItemData(check, Vector2.zero, 1, 2, 2, new Texture2D(2, 2)).Max);
	}
}
