/*
 * Builds every object of the scene in code while Engine.Load holds back Awake, wiring each
 * component's references by hand. The digglet, egg, hole, arrow and spawn effect are built like
 * scene objects and then pulled out with Engine.Prefab, so they only come into play through
 * Instantiate. Add makes a named object with one component; Draw and Img also give it a sprite
 * named after the object. Sound fields are filled by reflection, so a new AudioClip field on
 * Sounds gets its clip with no change here.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Scene 0 as the engine would load it, with its prefabs kept out of the scene. Sprites and clips
// are blank placeholders named after what they show.
public static class Scene
{
    public static void Build()
    {
        var map = Add<Map>("Map");
        map.grid = map.gameObject.AddComponent<Grid>();

        var digglet = Add<Digglet>("Digglet");
        digglet.gameObject.AddComponent<Rigidbody2D>();
        // The animator goes on the same child as the SpriteRenderer made by Draw, because
        // SpriteAnimator finds its renderer with GetComponent.
        digglet.spriteAnimator = Draw("DiggletSprite", digglet.transform).gameObject.AddComponent<SpriteAnimator>();
        digglet.animIdle = Anim("digglet_idle", 2);
        digglet.animMoving = Anim("digglet_moving", 4);
        // Prefab is called after the child is built, since it removes only the children present at
        // the time.
        Engine.Prefab(digglet);

        var game = Add<GameController>("GameController");
        var egg = Add<Egg>("Egg");
        egg.diggletPrefab = digglet;
        egg.visual = Draw("EggVisual", egg.transform).transform;
        egg.partTop = Draw("EggTop", egg.transform);
        egg.partBot = Draw("EggBottom", egg.transform);
        egg.partTop.gameObject.SetActive(false);
        egg.partBot.gameObject.SetActive(false);
        // The egg's diggletPrefab points outside the egg, so Instantiate leaves it on the digglet
        // prefab rather than remapping it into the copy.
        game.eggs = new[] { Engine.Prefab(egg) };
        var hole = game.hole = Add<Hole>("Hole");
        hole.sr = hole.gameObject.AddComponent<SpriteRenderer>();
        hole.mask = Add<SpriteMask>("HoleMask", hole.transform);
        hole.small = Art("hole_small");
        hole.sprites = new[] { Art("hole_big0"), Art("hole_big1") };
        hole.masks = new[] { Art("hole_mask0"), Art("hole_mask1") };
        Engine.Prefab(hole);
        var arrow = game.arrow = Add<Arrow>("Arrow");
        arrow.sr = Draw("ArrowSprite", arrow.transform);
        // Eight directions in 45-degree steps, from down turning counterclockwise through right,
        // up and left, in that index order.
        arrow.sprites = new[] { "down", "downRight", "right", "upRight", "up", "upLeft", "left", "downLeft" }.Select(s => Art("arrow_" + s)).ToArray();
        Engine.Prefab(arrow);
        game.logo = Img("Logo", null).GetComponent<RectTransform>();
        game.logo.localPosition = new Vector3(0, 300, 0);
        // The clip can be set after AddComponent because Engine.Load holds back Awake, where
        // AudioSource starts playing and prints the clip's name, until the whole scene is built.
        game.music = game.gameObject.AddComponent<AudioSource>();
        game.music.clip = Clip("music");

        Add<TimescaleController>("TimescaleController");
        var sounds = Add<Sounds>("Sounds");
        // GetFields gives the public fields, and the type filter skips the static instance field;
        // each clip is named after its field.
        foreach (var clip in typeof(Sounds).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            clip.SetValue(sounds, Clip(clip.Name));
        }
        Add<CameraController>("Main Camera");

        var player = Add<Player>("Player");
        player.gameObject.AddComponent<Rigidbody2D>();
        var dig = player.digController = player.gameObject.AddComponent<DigController>();
        dig.player = player;
        var body = Draw("PlayerSprite", player.transform).gameObject;
        player.visual = body.transform;
        body.AddComponent<SpriteAnimator>();
        var anim = body.AddComponent<AnimController>();
        anim.animState = Player.State.None;
        anim.idle = Anim("player_idle", 2);
        anim.moving = Anim("player_moving", 4);
        anim.movingUp = Anim("player_movingUp", 4);
        player.spawnVFX = Engine.Prefab(Draw("SpawnVFX")).gameObject;

        var canvas = new GameObject("DigCanvas", typeof(RectTransform)).transform;
        // At scale 0.01, a UI child placed 100 units out lies 1 world unit from the canvas.
        canvas.localScale = Vector3.one * 0.01f;
        var panel = dig.digPanel = Add<DigPanel>("DigPanel", canvas, true);
        panel.digController = dig;
        panel.underFill = Img("UnderFill", panel.transform);
        panel.fill = Img("Fill", panel.transform);
        panel.arrow = Img("Needle", panel.transform).GetComponent<RectTransform>();
        // The cast holds because RectTransform is in the type list, which the constructor uses as
        // the transform.
        panel.labelsParent = (RectTransform)new GameObject("Labels", typeof(RectTransform)).transform;
        panel.labelsParent.parent = panel.transform;
        // Same order as DigController.categories, so index 0 is perfect, 1 great and 2 good.
        panel.labels = new[] { "Perfect", "Great", "Good" }.Select(s => Img(s, panel.labelsParent).gameObject).ToArray();
    }

    /// <summary>
    /// With ui set, the object gets a RectTransform as its transform, which Img and the casts to
    /// RectTransform rely on.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, bool ui = false) where T : Component, new()
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    static SpriteRenderer Draw(string name, Transform parent = null)
    {
        var sr = Add<SpriteRenderer>(name, parent);
        sr.sprite = Art(name);
        return sr;
    }

    static Image Img(string name, Transform parent)
    {
        var image = Add<Image>(name, parent, true);
        image.sprite = Art(name);
        return image;
    }

    static Sprite Art(string name) => new Sprite { name = name };

    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// Frames are named with the index appended: Anim("player_moving", 4) gives player_moving0 to
    /// player_moving3, played at the default 8 fps.
    /// </summary>
    static SpriteAnimator.Anim Anim(string name, int frames) =>
        new SpriteAnimator.Anim { frames = Enumerable.Range(0, frames).Select(i => Art(name + i)).ToArray() };
}
