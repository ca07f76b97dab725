/*
 * Each test builds a bare object with one level piece and the children it expects, configures it
 * through Init with a parameter string or through SetConf or SetConfig, then runs StandIn frames
 * and checks transforms, flags and speeds. Movement checks raise Time.timeScale to 10. At that
 * scale the expected values fit 0.2 s of game time per frame, so the numbers below are traced in
 * 0.2 s steps.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelPieceTests : World
{
    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) StandIn.Frame();
    }

    [Fact]
    public void BlockLaserStretchesTheLaserAndMovesTheEndSquare()
    {
        BlockLaser block = Make("BlockLaser").AddComponent<BlockLaser>();
        block.laser = Make("Laser", block.transform);
        block.endSquare = Make("End", block.transform);
        block.endSquare.transform.localPosition = new Vector3(1, 0.5f, 0);

        // laser-4 scales the laser to 4 on x and centres it at x = 2, so it spans 0 to 4. The end
        // square moves to x = 4 and keeps its y of 0.5.
        block.Init("laser-4");

        Assert.Equal(new Vector3(4, 1, 1), block.laser.transform.localScale);
        Assert.Equal(new Vector3(2, 0, 0), block.laser.transform.localPosition);
        Assert.Equal(new Vector3(4, 0.5f, 0), block.endSquare.transform.localPosition);
    }

    [Fact]
    public void SizedBlocksTakeTheirLengthFromTheirParameters()
    {
        GameObject go = Make("Block");
        BlockInfo info = go.AddComponent<BlockInfo>();
        BlockPlatform platform = go.AddComponent<BlockPlatform>();
        platform.platform = Make("Platform", go.transform);
        platform.platform.transform.localScale = new Vector3(1, 0.5f, 1);

        // platform-3 changes only the x scale and writes length 3 into the BlockInfo that every
        // sized block below shares.
        platform.Init("platform-3");
        Assert.Equal(new Vector3(3, 0.5f, 1), platform.platform.transform.localScale);
        Assert.Equal(3, info.length);

        go.AddComponent<BlockSpace>().Init("space-2");
        Assert.Equal(2, info.length);
        // position-0 leaves the length at 2, position-1 on the same component sets it to 0, and
        // back-3 sets it to -3.
        go.AddComponent<BlockPosition>().Init("position-0");
        Assert.Equal(2, info.length);
        go.GetComponent<BlockPosition>().Init("position-1");
        Assert.Equal(0, info.length);
        go.AddComponent<BlockBackPosition>().Init("back-3");
        Assert.Equal(-3, info.length);
    }

    [Fact]
    public void SpinningLaserTurnsAtItsSpeed()
    {
        BlockSpinningLaser block = Make("BlockSpinningLaser").AddComponent<BlockSpinningLaser>();
        block.laser = Make("Laser", block.transform);
        AlwaysSpin spin = block.laser.AddComponent<AlwaysSpin>();
        spin.leftSpin = true;

        block.Init("spin-90");
        Time.timeScale = 10;
        // Five frames are 1 s, so a speed of 90 turns the laser left to z = 90, and five frames of
        // right spin bring it back to 0.
        Frames(5);

        Assert.Equal(90, spin.speed);
        Assert.Equal(90, block.laser.transform.eulerAngles.z, 2);
        spin.leftSpin = false;
        spin.rightSpin = true;
        Frames(5);
        Assert.Equal(0, block.laser.transform.eulerAngles.z, 2);

        // A device with a decimal comma reads the level's speed the same.
        CultureInfo.CurrentCulture = new CultureInfo("es-ES");
        block.Init("spin-22.5");
        Assert.Equal(22.5f, spin.speed);
    }

    static GameObject[] Tornados(Transform block)
    {
        return Enumerable.Range(0, 5).Select(i =>
        {
            GameObject tornado = Make("Tornado" + i, block);
            tornado.AddComponent<AlwaysSpin>().leftSpin = true;
            tornado.GetComponent<AlwaysSpin>().speed = 180;
            tornado.AddComponent<TeleportWithTargetProceduralLevel>();
            return tornado;
        }).ToArray();
    }

    [Fact]
    public void TornadoBlocksSpinTheChosenTornadoRightAndItTeleportsBalls()
    {
        BlockTornado block = Make("BlockTornado").AddComponent<BlockTornado>();
        block.transform.localPosition = new Vector3(10, 0, 0);
        block.target = Make("Target", block.transform);
        // The block at x = 10 plus the target at local (6, 3) puts the target at world (16, 3, 0),
        // where a teleported ball lands.
        block.target.transform.localPosition = new Vector3(6, 3, 0);
        block.tornados = Tornados(block.transform);

        // tornado-2 switches index 2 to a right spin, which after one frame has turned it below
        // zero degrees; the other tornados keep their left spin.
        block.Init("tornado-2");
        StandIn.Frame();

        AlwaysSpin chosen = block.tornados[2].GetComponent<AlwaysSpin>();
        Assert.True(chosen.rightSpin && !chosen.leftSpin);
        Assert.True(block.tornados[2].transform.eulerAngles.z < 0);
        Assert.True(block.tornados[1].GetComponent<AlwaysSpin>().leftSpin);

        GameObject ball = Make("TheBall");
        ball.tag = "OtherBall";
        GameObject box = Make("Box");
        // Only the collider tagged OtherBall is moved; the untagged box stays at the origin.
        block.tornados[2].SendMessage("OnTriggerEnter2D", ball.AddComponent<BoxCollider2D>());
        block.tornados[2].SendMessage("OnTriggerEnter2D", box.AddComponent<BoxCollider2D>());
        Assert.Equal(new Vector3(16, 3, 0), ball.transform.position);
        Assert.Equal(Vector3.zero, box.transform.position);

        // Out of range, the auto-init block falls back to the first tornado, from Start.
        BlockTornadoAutoInit auto = Make("BlockTornadoAutoInit").AddComponent<BlockTornadoAutoInit>();
        auto.target = block.target;
        auto.tornados = Tornados(auto.transform);
        // Nine is past the five tornados and Init is never called, so Start, run by this frame,
        // picks tornado 0.
        auto.index = 9;
        StandIn.Frame();
        Assert.True(auto.tornados[0].GetComponent<AlwaysSpin>().rightSpin);
    }

    [Fact]
    public void LaserLeftRightMovesBetweenItsBounds()
    {
        LaserLeftRight laser = Make("Laser").AddComponent<LaserLeftRight>();
        laser.transform.localPosition = new Vector3(1, 0, 0);
        // laser-4-2 is a travel of 4 at speed 2. From x = 1 at 0.4 per frame it reaches 5 on the
        // tenth frame and is going left on the eleventh. After ten more frames it is back at 1 and
        // turns right.
        laser.Init("laser-4-2");
        Time.timeScale = 10;

        List<float> xs = new List<float>();
        for (int i = 0; i < 23; i++)
        {
            StandIn.Frame();
            xs.Add(laser.transform.localPosition.x);
            if (i == 10) Assert.True(laser.goingLeft);
        }
        Assert.False(laser.goingLeft);
        // Each range allows one 0.4 step past the bound, and the minimum skips the first ten
        // frames, which come before the turn.
        Assert.InRange(xs.Max(), 4.99f, 5.41f);
        Assert.InRange(xs.Skip(10).Min(), 0.59f, 1.01f);

        CultureInfo.CurrentCulture = new CultureInfo("es-ES");
        laser.Init("laser-4-2.5");
        Assert.Equal(2.5f, laser.speed);
    }

    [Fact]
    public void BlockConfPlacesTheBlockAndGoUpAndDownMovesIt()
    {
        BlockConf block = Make("BlockConf").AddComponent<BlockConf>();
        GoUpAndDown move = block.gameObject.AddComponent<GoUpAndDown>();
        block.laser = Make("Laser", block.transform);
        block.blockEnd = Make("End", block.transform);
        block.blockEnd.transform.localPosition = new Vector3(1, 0.5f, 0);

        // SetConf(3, 2, 1.5f) sets the laser length to 3, puts the end at x = 3, lowers the block
        // to y = -2 and hands speed 1.5 to GoUpAndDown.
        block.SetConf(3, 2, 1.5f);
        Assert.Equal(new Vector3(3, 1, 1), block.laser.transform.localScale);
        Assert.Equal(new Vector3(3, 0.5f, 0), block.blockEnd.transform.localPosition);
        Assert.Equal(-2, block.transform.localPosition.y);
        Assert.Equal(1.5f, move.speed);

        Time.timeScale = 10;
        // After 2.2 s the block is going up, so the next frame raises its y.
        Frames(11);
        Assert.False(move.goingDown);
        float bottom = block.transform.localPosition.y;
        StandIn.Frame();
        Assert.True(block.transform.localPosition.y > bottom);
    }

    [Fact]
    public void Block38MakesItsBlinkHideAndShowTheBlock()
    {
        Block38 block = Make("Block38").AddComponent<Block38>();
        GameObject child = Make("Blink", block.transform);
        SpriteRenderer sprite = child.AddComponent<SpriteRenderer>();
        BoxCollider2D box = child.AddComponent<BoxCollider2D>();
        child.AddComponent<Blink>();

        // Checks at 1.8 s, 2.4 s and 4.4 s fit the block showing until 2 s, hiding until 4 s and
        // then showing again, with sprite and collider switched together at each check.
        block.SetConfig(0, 2, 2);
        Time.timeScale = 10;

        Frames(9);
        Assert.True(sprite.enabled && box.enabled);
        Frames(3);
        Assert.False(sprite.enabled || box.enabled);
        Frames(10);
        Assert.True(sprite.enabled && box.enabled);
    }

    [Fact]
    public void BounceHorizontalTurnsAtItsLeftBound()
    {
        BounceHorizontal platform = Make("Platform").AddComponent<BounceHorizontal>();
        Time.timeScale = 10;

        // After 1.2 s it has already turned at its left bound, and the next frame moves it right.
        Frames(6);
        Assert.False(platform.goingLeft);
        float x = platform.transform.localPosition.x;
        StandIn.Frame();
        Assert.True(platform.transform.localPosition.x > x);
    }

    [Fact]
    public void CollapsibleBlockShrinksFirstThenGrowsWithinItsRange()
    {
        CollapsibleBlock block = Make("Collapsible").AddComponent<CollapsibleBlock>();
        block.maxValue = 2;
        // Time scale 5 halves the step to 0.1 s, so the 40 frames cover 4 s.
        Time.timeScale = 5;

        List<float> heights = new List<float>();
        for (int i = 0; i < 40; i++)
        {
            StandIn.Frame();
            heights.Add(block.transform.localScale.y);
        }

        // The block must reach a y scale of 1 or less before it reaches maxValue 2. FindIndex
        // gives -1 for a height never seen, which fails the check.
        int bottom = heights.FindIndex(y => y <= 1);
        int top = heights.FindIndex(y => y >= 2);
        Assert.True(bottom >= 0 && top > bottom);
        Assert.All(heights, y => Assert.InRange(y, 0.89f, 2.11f));
    }

    [Fact]
    public void BounceGivesABallAnImpulseAlongThePadsUp()
    {
        Bounce pad = Make("Pad").AddComponent<Bounce>();
        // Turning the pad 90 degrees about z points its up along -x.
        pad.transform.localEulerAngles = new Vector3(0, 0, 90);
        pad.magnitude = 10;
        pad.clip = new AudioClip { length = 0.5f };
        GameObject ball = Make("TheBall");
        ball.tag = "Ball";
        Rigidbody2D body = ball.AddComponent<Rigidbody2D>();
        body.mass = 2;
        GameObject wall = Make("Wall");
        Rigidbody2D wallBody = wall.AddComponent<Rigidbody2D>();

        // The wall lacks the Ball tag, so it gets no push and no TempAudio sound is made.
        pad.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(wall));
        Assert.Null(GameObject.Find("TempAudio"));
        pad.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(ball));

        // Magnitude 10 on mass 2 changes the velocity by 10 / 2 = 5, along -x.
        Assert.Equal(-5, body.velocity.x, 3);
        Assert.Equal(0, body.velocity.y, 3);
        Assert.Equal(0, wallBody.velocity.x);
        AudioSource sound = GameObject.Find("TempAudio").GetComponent<AudioSource>();
        Assert.True(sound.isPlaying && sound.clip == pad.clip);
        Time.timeScale = 10;
        // Three frames are 0.6 s, past the 0.5 s clip, so by then TempAudio is gone.
        Frames(3);
        Assert.Null(GameObject.Find("TempAudio"));
    }

    [Fact]
    public void BlockStartPlacesTheBallAndPlaysItsGravity()
    {
        BlockStart block = Make("BlockStart").AddComponent<BlockStart>();
        block.gravityType = 2;
        block.ballStartPosition = Make("BallStart", block.transform);
        block.ballStartPosition.transform.localPosition = new Vector3(2, 1, 0);
        Animator animator = Make("TheBall").AddComponent<Animator>();

        // Start moves TheBall to the marker, stores that position in the static startPosition and
        // plays ToYellowBall for gravity type 2.
        StandIn.Frame();

        Assert.Equal(new Vector3(2, 1, 0), animator.transform.localPosition);
        Assert.Equal(new Vector3(2, 1, 0), BlockStart.startPosition);
        Assert.Equal("ToYellowBall", animator.state);
    }

    [Fact]
    public void CameraFollowsTheBallWithinItsLimits()
    {
        GameObject ball = Make("TheBall");
        CameraFollow follow = Make("Camera").AddComponent<CameraFollow>();
        follow.transform.position = new Vector3(0, 0, -10);
        follow.maxX = 10;
        follow.maxY = 5;

        ball.transform.position = new Vector3(20, -3, 0);
        // A ball at (20, -3) puts the camera at (10, 0): x is capped by maxX 10 and a y of -3 is
        // raised to 0. At (4, 2) the camera matches the ball, and z stays -10 throughout.
        StandIn.Frame();
        Assert.Equal(new Vector3(10, 0, -10), follow.transform.position);
        ball.transform.position = new Vector3(4, 2, 0);
        StandIn.Frame();
        Assert.Equal(new Vector3(4, 2, -10), follow.transform.position);
    }
}
