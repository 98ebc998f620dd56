/*
 * Checks enemy behaviour by building a room, advancing the static scene frame by frame and
 * asserting on health, positions, spawned clones and attack timers. Helpers find the enemy by its
 * EnemyHealth component and spawned objects by their clone names. RunUntil polls a condition
 * between frames so a test can wait for a spit or bat to appear or vanish without knowing the
 * exact frame.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test builds the example's room on an emptied scene and runs its frames; the scene is static, so they run one at a time.
public class JobTests
{
    /// <summary>
    /// Reads the PlayerHealth value; a fresh room starts it at 100, so 90 means ten points of
    /// damage.
    /// </summary>
    static float Health(GameObject cyrus) => cyrus.GetComponent<PlayerHealth>().health;
    /// <summary>
    /// Takes the first live object with EnemyHealth; with one enemy in the room, this is the one
    /// Build placed.
    /// </summary>
    static GameObject Enemy() => Engine.Live.First(o => o.GetComponent<EnemyHealth>() != null);
    static GameObject[] Named(string name) => Engine.Live.Where(o => o.name == name).ToArray();

    static void RunUntil(Func<bool> done, float seconds)
    {
        // The frame budget is seconds divided by the frame length, truncated by the cast; for
        // example, 7 seconds at a 0.02 frame would allow 350 steps. The loop stops as soon as the
        // condition holds.
        for (int frames = (int)(seconds / Time.deltaTime); frames > 0 && !done(); frames--)
        {
            Engine.Step();
        }
        // Fails the test if the budget ran out before the condition became true.
        Assert.True(done());
    }

    [Fact]
    public void SkeletonLungeHurtsCyrus()
    {
        GameObject cyrus = Room.Build(1, false, "skeleton");
        Engine.Run(3);
        Assert.Equal(90, Health(cyrus));
    }

    [Fact]
    public void SludgeSpitReachesAndHurtsCyrus()
    {
        GameObject cyrus = Room.Build(1, false, "sludge");
        // First waits for a spit to exist, then waits for it to be gone, so the health check
        // follows one whole flight.
        RunUntil(() => GameObject.Find("Spit(Clone)") != null, 7);
        RunUntil(() => GameObject.Find("Spit(Clone)") == null, 2);
        Assert.Equal(95, Health(cyrus));
    }

    [Fact]
    public void VampireBecomesABatThatHurtsCyrusOnceAndComesBack()
    {
        GameObject cyrus = Room.Build(1, false, "vampire");
        SpriteRenderer vampire = Enemy().GetComponent<SpriteRenderer>();
        // The vampire's sprite is hidden while it is a bat and shown again once the bat is gone.
        RunUntil(() => GameObject.Find("Bat(Clone)") != null, 10);
        Assert.False(vampire.enabled);
        RunUntil(() => GameObject.Find("Bat(Clone)") == null, 6);
        Assert.Equal(90, Health(cyrus));
        Assert.True(vampire.enabled);
    }

    [Fact]
    public void WitchSummonsTwoGoblinsBelowDepth25AndAgainAfterIdling()
    {
        Room.Build(24, false, "witch");
        Engine.Run(15);
        GameObject[] goblins = Named("Goblin(Clone)");
        Assert.Equal(2, goblins.Length);
        Assert.All(goblins, g => Assert.Equal(10, g.GetComponent<EnemyHealth>().coinDropCount));
        // Thirteen more seconds lets the witch idle and summon again, adding a second pair of
        // goblins.
        Engine.Run(13);
        Assert.Equal(4, Named("Goblin(Clone)").Length);
    }

    [Fact]
    public void WitchSummonsASkeletonFromDepth25ThatLunges()
    {
        GameObject cyrus = Room.Build(25, false, "witch");
        Engine.Run(15);
        Assert.Empty(Named("Goblin(Clone)"));
        Assert.Equal(10, Named("Skeleton(Clone)").Single().GetComponent<EnemyHealth>().coinDropCount);
        Engine.Run(4);
        Assert.True(Health(cyrus) < 100);
    }

    [Fact]
    public void WitchSummonsAtOnceWhenCyrusIsBeyondHerRadius()
    {
        GameObject cyrus = Room.Build(1, false, "witch");
        cyrus.transform.position = new Vector2(-11, 6);
        Engine.Run(11.1f);
        // The cast drops z, so only x and y must match.
        Assert.Equal(new Vector2(3, -3), (Vector2)Enemy().transform.position);
        Assert.Equal(2, Named("Goblin(Clone)").Length);
    }

    [Fact]
    public void WitchStandsStillWhileIdlingAfterFleeing()
    {
        GameObject cyrus = Room.Build(1, false, "witch");
        cyrus.transform.position = new Vector2(1, -3);
        Engine.Run(13.3f);
        Vector2 idle = Enemy().transform.position;
        Engine.Run(1);
        Assert.Equal(idle, (Vector2)Enemy().transform.position);
    }

    [Fact]
    public void SkeletonLungeStopsShortOfAWall()
    {
        GameObject cyrus = Room.Build(1, false, "skeleton");
        GameObject skeleton = Enemy();
        cyrus.transform.position = new Vector2(11, 0);
        skeleton.transform.position = new Vector2(10, 0);
        Engine.Run(1.5f);
        Assert.InRange(skeleton.transform.position.x, 10.9f, 11.1f);
    }

    [Theory]
    [InlineData("skeleton", 2f)]
    [InlineData("sludge", 0.5f)]
    public void ChilledEnemyMovesSlower(string kind, float speed)
    {
        // Builds the room twice, plain and chilled, so both runs start from the same layout.
        foreach (bool chilled in new[] { false, true })
        {
            Room.Build(1, chilled, kind);
            Vector2 start = Enemy().transform.position;
            Engine.Run(1);
            // The last argument rounds both values to one decimal place; a chilled skeleton should
            // cover 2 × 0.6 = 1.2 units in one second.
            Assert.Equal(chilled ? speed * 0.6f : speed, Vector2.Distance(start, Enemy().transform.position), 1);
        }
    }

    [Theory]
    [InlineData("sludge", 0.3f)]
    [InlineData("vampire", 0.75f)]
    public void ImmuneEnemyAddsTimeToItsAttackTimerOnce(string kind, float added)
    {
        Room.Build(1, false, kind);
        GameObject enemy = Enemy();
        Func<float> timer = () => kind == "sludge" ? enemy.GetComponent<SludgeAI>().spitTimer : enemy.GetComponent<VampireAI>().batTimer;
        // One step first, so the timer already holds a running value before immunity is set.
        Engine.Step();
        float before = timer();
        enemy.GetComponent<EnemyHealth>().isImmune = true;
        Engine.Run(0.1f);
        // Over 0.1 seconds the timer counts down by 0.1, so a sludge should end at its earlier
        // value + 0.3 − 0.1. Matching to three decimals shows the time was added once and not on
        // every frame.
        Assert.Equal(before + added - 0.1f, timer(), 3);
    }

    [Fact]
    public void SpitIsGoneOnAWall()
    {
        GameObject cyrus = Room.Build(1, false, "sludge");
        RunUntil(() => GameObject.Find("Spit(Clone)") != null, 7);
        Engine.Step();
        // Moves Cyrus out of the spit's path, so the spit ends on a wall and his health stays at
        // 100.
        cyrus.transform.position = new Vector2(0, -5);
        RunUntil(() => GameObject.Find("Spit(Clone)") == null, 4);
        Assert.Equal(100, Health(cyrus));
    }

    [Fact]
    public void SpitIsGoneWhenItsSludgeIs()
    {
        Room.Build(1, false, "sludge");
        RunUntil(() => GameObject.Find("Spit(Clone)") != null, 7);
        UnityEngine.Object.Destroy(Enemy());
        // A single step after destroying the sludge is enough for its spit and line to be gone as
        // well.
        Engine.Step();
        Assert.Null(GameObject.Find("Spit(Clone)"));
        Assert.Null(GameObject.Find("SpitLine(Clone)"));
    }

    [Fact]
    public void BatIsGoneWhenItsVampireIs()
    {
        Room.Build(1, false, "vampire");
        RunUntil(() => GameObject.Find("Bat(Clone)") != null, 10);
        Engine.Step();
        UnityEngine.Object.Destroy(Enemy());
        Engine.Step();
        Assert.Null(GameObject.Find("Bat(Clone)"));
        Assert.Null(GameObject.Find("BatWarning(Clone)"));
    }
}
