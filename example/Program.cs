// Does Unity's part: builds the scene, turns typed commands into keys and runs the frames.
using System;
using UnityEngine;

var player = Scene.Build();
var body = player.GetComponent<Rigidbody2D>();
// Reads commands until input ends, when ReadLine returns null.
for (string line; (line = Console.ReadLine()) != null;)
{
    // Dropping empty entries lets extra spaces between words pass; each pattern below needs
    // exactly two words.
    var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (w is ["die", "Up" or "Down" or "Left" or "Right"])
        player.Die(Enum.Parse<Player.DeathDirection>(w[1]));
    else if (w is ["left" or "right" or "jump" or "wait", var n] && int.TryParse(n, out var frames))
        Scene.Hold(w[0], frames);
    else
    {
        // Any other input, including a frame count that is not an integer, prints this usage and
        // skips the status line.
        Console.WriteLine("commands: left N, right N, jump N, wait N (frames), die Up|Down|Left|Right");
        continue;
    }
    // The state is printed only after an accepted command.
    var (p, v) = (player.transform.position, body.velocity);
    var facing = player.GetComponent<PlayerControl>().facingRight ? "right" : "left";
    // The 0.## format prints at most two decimals, so 1.005 prints as 1 or 1.01 and 2.5 prints as
    // 2.5.
    Console.WriteLine($"position ({p.x:0.##}, {p.y:0.##}) velocity ({v.x:0.##}, {v.y:0.##}) facing {facing}{(player.isDying ? " dying" : "")}");
}

public static class Scene
{
    // The player and the ground as the scene holds them; Ground is a project setting's layer.
    public static Player Build()
    {
        // Registers the layer name first so that NameToLayer on the next line can find it.
        Engine.layers.Add("Ground");
        var ground = new GameObject("Ground") { layer = LayerMask.NameToLayer("Ground") };
        ground.transform.position = new Vector3(0, -1, 0);
        ground.AddComponent<Collider2D>().size = new Vector2(40, 1);
        var o = new GameObject("Player");
        // Two named children sit 0.6 below the player's origin, 0.4 behind and 0.4 ahead of it.
        foreach (var (name, x) in new[] { ("groundCheckBack", -0.4f), ("groundCheckFront", 0.4f) })
        {
            var check = new GameObject(name).transform;
            check.parent = o.transform;
            check.localPosition = new Vector3(x, -0.6f, 0);
        }
        o.AddComponent<Rigidbody2D>().mass = 50;
        o.AddComponent<Collider2D>().size = new Vector2(1, 1);
        o.AddComponent<Animator>();
        o.AddComponent<Renderer>();
        var player = o.AddComponent<Player>();
        o.AddComponent<PlayerControl>();
        return player;
    }

    // Holds left, right or jump (wait: no key) for a number of frames.
    public static void Hold(string key, int frames)
    {
        // Jump and wait set the axis to 0; the axis value stays set after the hold until the next
        // Hold call.
        Input.axes["Horizontal"] = key == "left" ? -1 : key == "right" ? 1 : 0;
        if (key == "jump") Input.buttons.Add("Jump");
        // Every held button is also added to Input.down before the first frame runs.
        Input.down.UnionWith(Input.buttons);
        while (frames-- > 0) Engine.Frame();
        // Released only after all frames have run, so jump stays held for the whole count.
        Input.buttons.Clear();
    }
}
