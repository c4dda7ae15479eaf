/*
 * Tests the player scene on the stub engine. Each test starts from a fresh scene, drives it with
 * Scene.Hold, then checks the player's Rigidbody2D velocity, facing, scale, collider and position.
 */
using UnityEngine;
using Xunit;

public class Jobs
{
    Player player;
    Rigidbody2D body => player.GetComponent<Rigidbody2D>();

    public Jobs()
    {
        // Engine keeps objects, coroutines and input in static fields. Without this reset, objects
        // from an earlier test would stay in the list, keep receiving frame calls and could be hit
        // by linecasts.
        Engine.Reset();
        player = Scene.Build();
    }

    [Fact]
    public void RunsAndTurns()
    {
        Scene.Hold("right", 60);
        // The last argument is the precision in decimal places, so the velocity must round to
        // 5.000.
        Assert.Equal(5, body.velocity.x, 3);
        Scene.Hold("left", 1);
        Assert.False(player.GetComponent<PlayerControl>().facingRight);
        Assert.True(player.transform.localScale.x < 0);
        Assert.True(body.velocity.x < 5);
    }

    // A tap gives one impulse; a press in the air gives none, but holding adds a little.
    [Fact]
    public void Jumps()
    {
        Scene.Hold("jump", 1);
        Scene.Hold("wait", 5);
        Assert.Equal(20, body.velocity.y, 3);
        Scene.Hold("jump", 5);
        Assert.InRange(body.velocity.y, 20.01, 21);
    }

    // Running left: the knockback replaces the motion, and input is ignored while dying.
    [Theory]
    [InlineData(Player.DeathDirection.Up, -1, -0.2)]
    [InlineData(Player.DeathDirection.Down, -1, 2)]
    [InlineData(Player.DeathDirection.Left, 1, 2)]
    [InlineData(Player.DeathDirection.Right, -1, 2)]
    public void DiesWithKnockback(Player.DeathDirection direction, double x, double y)
    {
        Scene.Hold("left", 60);
        player.Die(direction);
        Scene.Hold("left", 1);
        Assert.Equal(x, body.velocity.x, 3);
        Assert.Equal(y, body.velocity.y, 3);
        Assert.False(player.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void RespawnsWhereItStarted()
    {
        player.transform.position = new Vector3(2, 0, 0);
        player.Die(Player.DeathDirection.Down);
        // The 500-step limit ends the loop even if the player never leaves the fixed visible
        // rectangle of |x| ≤ 10 and |y| ≤ 6.
        for (int i = 0; i < 500 && player.GetComponent<Renderer>().isVisible; i++) Scene.Hold("wait", 1);
        Scene.Hold("wait", 9);
        Assert.True(player.isDying);
        // Together with the check above, this pins the moment isDying clears to this single step.
        Scene.Hold("wait", 1);
        Assert.False(player.isDying);
        Assert.Equal(new Vector3(2, 0, 0), player.transform.position);
        Assert.Equal(Vector2.zero, body.velocity);
        Assert.True(player.GetComponent<Collider2D>().enabled);
    }
}
